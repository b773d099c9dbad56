/*
 * Declares a contract whose implementers must expose a readable, writable string property
 * Function.
 */
namespace Processor
{
    public interface Iplugin
    {
        string Function { get; 
            set; }
    }
}
