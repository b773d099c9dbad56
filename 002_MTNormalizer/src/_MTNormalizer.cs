/*
 * Declares a console control handler delegate and a licensing limit kind, with XML documentation
 * warnings suppressed.
 */
using System.Windows.Forms;

using Excel = Microsoft.Office.Interop.Excel;

#pragma warning disable 1591,0419,1574,1587

namespace MT_Normalizer
{
    public delegate bool ConsoleCtrlDelegate(int dwCtrlType);
}

namespace MT_Normalizer.Licensing {
    internal enum LicenseLimitType {
        Trial_Days,
        Runtime_Minutes
    }
}
#pragma warning restore 1591,0419,1574,1587
