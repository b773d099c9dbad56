using System;
using System.Threading;
using System.Windows.Forms;

namespace MT_Normalizer
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            // PublicElement reads the saved language from settingfile.ini when first touched.
            Thread.CurrentThread.CurrentUICulture = MultiLanguage.Culture();
            Application.Run(new ContainerForm());
        }
    }
}
