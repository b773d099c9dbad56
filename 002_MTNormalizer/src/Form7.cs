using System.Windows.Forms;

namespace MT_Normalizer
{
    /// <summary>
    /// Placeholder until this window's own issue writes it: ContainerForm opens it and finds it
    /// again by its Name.
    /// </summary>
    public class Form7 : Form
    {
        public Form7()
        {
            Name = "Form7";
        }
    }
}
