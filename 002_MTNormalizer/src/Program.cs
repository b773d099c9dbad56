using System;
using System.Windows.Forms;

namespace MT_Normalizer
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.Run(new ContainerForm());
        }
    }
}
