using System.Windows.Forms;

namespace MT_Normalizer
{
    /// <summary>
    /// Placeholder until this window's own issue writes it: ContainerForm opens it and finds it
    /// again by its Name.
    /// </summary>
    public class Form11 : Form
    {
        public Form11()
        {
            Name = "Form11";
        }
    }
}
