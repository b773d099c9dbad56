/*
 * Builds and checks identifiers tied to the current machine, and carries a managed RSA key holder.
 * The formatted-ID methods and GetMachineCode share one pipeline: a source string goes through
 * vdboUXSxFS and Ta6M1qX2wg, both byte arrays are formatted into one string, and its first 20
 * characters are cut into five groups of four. MatchesHardwareId depends on CollectHardwareParts,
 * which runs once and fills static fields and lists with four-part values taken from several
 * sources, including WMI queries. GetMachineCode caches its result in a static field.
 * TAY2OLPr5Zti0HsQfR loads RSA components from XML or RSAParameters into GwypMBBmaUfQuwjs5E values
 * and exports them again.
 */
using System;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Management;
using System.Resources;
using System.Text;
using System.Windows.Forms;

namespace q3M46USWNZOh5IOeE3
{
    internal sealed partial class sE6AhhtCyWgEjY1lnt
    {
        internal partial class MUVetYRhSPsRGfp9jD
        {
            /// <summary>
            /// Formats the H8YoaJQFOZ source for the four flags. Any exception, including a
            /// concatenated string shorter than 20 characters, reaches the caller because nothing
            /// here catches it.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static string GetFormattedHardwareIdA(bool usePart1, bool usePart2, bool usePart3, bool usePart4)
            {
                // The same text feeds both byte producers, so it must be read before the variable
                // is reused as the accumulator.
                string text = sE6AhhtCyWgEjY1lnt.H8YoaJQFOZ(usePart1, usePart2, usePart3, usePart4);
                byte[] bytes = sE6AhhtCyWgEjY1lnt.vdboUXSxFS(text);
                // lejMwloOne is called on every pass before Ta6M1qX2wg, and this step must keep
                // that order.
                tMPU6hdBjMoiUtwHbD.lejMwloOne();
                byte[] bytes2 = tMPU6hdBjMoiUtwHbD.Ta6M1qX2wg(text);
                // Reset to empty so the loops below build only formatted bytes and none of the
                // source text.
                text = "";
                // The Ta6M1qX2wg bytes come first, so they fill the leading characters; the
                // vdboUXSxFS bytes only appear in the code if the first array gives fewer than 20
                // characters.
                for (int index = 0; index < bytes2.Length; ++index)
                    text += bytes2[index].ToString(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43358));
                for (int index = 0; index < bytes.Length; ++index)
                    text += bytes[index].ToString(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43358));
                // Needs at least 20 characters, or Substring throws ArgumentOutOfRangeException.
                string str1 = text.Substring(0, 20);
                // Example: if the first 20 characters are 0123456789ABCDEFGHIJ, the result is
                // 0123, 4567, 89AB, CDEF and GHIJ joined by the KX0HrYNeb(43352) separator.
                // MatchesHardwareId strips that same separator.
                string str2 = str1.Substring(0, 4) + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43352) + str1.Substring(4, 4) + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43352) + str1.Substring(8, 4) + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43352) + str1.Substring(12, 4) + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43352) + str1.Substring(16, 4);
                return str2;
            }

            /// <summary>
            /// Same pipeline as GetFormattedHardwareIdA. Only the source differs: the text comes
            /// from OS2olPH8ZM.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static string GetFormattedHardwareIdB(bool usePart1, bool usePart2, bool usePart3, bool usePart4)
            {
                string text = sE6AhhtCyWgEjY1lnt.OS2olPH8ZM(usePart1, usePart2, usePart3, usePart4);
                byte[] bytes = sE6AhhtCyWgEjY1lnt.vdboUXSxFS(text);
                tMPU6hdBjMoiUtwHbD.lejMwloOne();
                byte[] bytes2 = tMPU6hdBjMoiUtwHbD.Ta6M1qX2wg(text);
                text = "";
                for (int index = 0; index < bytes2.Length; ++index)
                    text += bytes2[index].ToString(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43358));
                for (int index = 0; index < bytes.Length; ++index)
                    text += bytes[index].ToString(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43358));
                string str1 = text.Substring(0, 20);
                string str2 = str1.Substring(0, 4) + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43352) + str1.Substring(4, 4) + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43352) + str1.Substring(8, 4) + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43352) + str1.Substring(12, 4) + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43352) + str1.Substring(16, 4);
                return str2;
            }

            /// <summary>
            /// Same pipeline as GetFormattedHardwareIdA, with u2hohlgMJB as the source of the text.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static string GetFormattedHardwareIdC(bool usePart1, bool usePart2, bool usePart3, bool usePart4)
            {
                string text = sE6AhhtCyWgEjY1lnt.u2hohlgMJB(usePart1, usePart2, usePart3, usePart4);
                byte[] bytes = sE6AhhtCyWgEjY1lnt.vdboUXSxFS(text);
                tMPU6hdBjMoiUtwHbD.lejMwloOne();
                byte[] bytes2 = tMPU6hdBjMoiUtwHbD.Ta6M1qX2wg(text);
                text = "";
                for (int index = 0; index < bytes2.Length; ++index)
                    text += bytes2[index].ToString(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43358));
                for (int index = 0; index < bytes.Length; ++index)
                    text += bytes[index].ToString(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43358));
                string str1 = text.Substring(0, 20);
                string str2 = str1.Substring(0, 4) + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43352) + str1.Substring(4, 4) + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43352) + str1.Substring(8, 4) + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43352) + str1.Substring(12, 4) + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43352) + str1.Substring(16, 4);
                return str2;
            }

            /// <summary>
            /// Returns the unformatted LLnoXs6grU result directly, with no byte transform and no
            /// grouping.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static string GetHardwareIdA(bool usePart1, bool usePart2, bool usePart3, bool usePart4) => sE6AhhtCyWgEjY1lnt.LLnoXs6grU(usePart1, usePart2, usePart3, usePart4);

            /// <summary>
            /// Forwards the four flags to Vfqo96UJLh unchanged.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static string GetHardwareIdB(bool usePart1, bool usePart2, bool usePart3, bool usePart4) => sE6AhhtCyWgEjY1lnt.Vfqo96UJLh(usePart1, usePart2, usePart3, usePart4);

            /// <summary>
            /// Forwards the four flags to zkDoVwU79F unchanged.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static string GetHardwareIdC(bool usePart1, bool usePart2, bool usePart3, bool usePart4) => sE6AhhtCyWgEjY1lnt.zkDoVwU79F(usePart1, usePart2, usePart3, usePart4);

            /// <summary>
            /// Private, so the class is used only through its static members. It still runs the
            /// GX77Ry3zOws8m call that the other constructors here also make.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private MUVetYRhSPsRGfp9jD() => cH8IXcwQY4Peh2qpAn.xrUtBVoaXtCT6B0w6a.GX77Ry3zOws8m();

            /// <summary>
            /// Writes R, G and B in that order, each with the KX0HrYNeb(43994) format string. Alpha
            /// is dropped.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static string ColorToString(Color color) => color.R.ToString(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43994)) + color.G.ToString(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43994)) + color.B.ToString(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43994));

            /// <summary>
            /// Expects at least nine characters: three consecutive three-character decimal groups,
            /// each from 0 to 255. Example: "255128000" gives R=255, G=128, B=0. Color.FromArgb
            /// with three arguments sets alpha to 255. Bad digits make Convert.ToByte throw
            /// FormatException, and values above 255 throw OverflowException.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static Color ColorFromString(string value) => Color.FromArgb(Convert.ToByte(value.Substring(0, 3)), Convert.ToByte(value.Substring(3, 3)), Convert.ToByte(value.Substring(6, 3)));

            /// <summary>
            /// Draws the icon at its own size with its top-left corner at the graphics origin.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static void DrawIcon(Icon icon, Graphics graphics) => graphics.DrawIcon(icon, 0, 0);

            /// <summary>
            /// Each flag turns on one four-character group check. All flags false accepts any
            /// non-null key of 16 or more characters once separators are removed.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool MatchesHardwareId(string key, bool checkPart1, bool checkPart2, bool checkPart3, bool checkPart4)
            {
                // A null key is rejected before ToUpper could throw.
                if (key == null)
                    return false;
                // Uppercasing matches the uppercased part values. Removing the separator lets keys
                // be typed with or without it.
                string str = key.ToUpper().Replace(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43352), "").Trim();
                // Four groups of four characters are read below, so fewer than 16 characters is
                // rejected. Extra characters, such as a fifth group, are ignored.
                if (str.Length < 16)
                    return false;
                // Fills the part values on first use. Later calls return at once.
                CollectHardwareParts();
                // Group one must equal the single value K9XUyNw1ri exactly.
                if (checkPart1 && str.Substring(0, 4) != sE6AhhtCyWgEjY1lnt.MUVetYRhSPsRGfp9jD.K9XUyNw1ri)
                    return false;
                // Group two passes if it matches any entry of the oooUjMcoEF list, which can hold
                // one value per source found.
                if (checkPart2 && !sE6AhhtCyWgEjY1lnt.MUVetYRhSPsRGfp9jD.oooUjMcoEF.Contains(str.Substring(4, 4)))
                    return false;
                // Group three must equal the single value EooU80svp3.
                if (checkPart3 && str.Substring(8, 4) != sE6AhhtCyWgEjY1lnt.MUVetYRhSPsRGfp9jD.EooU80svp3)
                    return false;
                if (checkPart4) 
                {
                    // Group four passes if it matches any entry of enJUtnLyMy.
                    if (!sE6AhhtCyWgEjY1lnt.MUVetYRhSPsRGfp9jD.enJUtnLyMy.Contains(str.Substring(12, 4)))
                        return false;
                }
                return true;
            }

            /// <summary>
            /// Fills K9XUyNw1ri and EooU80svp3 and the lists oooUjMcoEF and enJUtnLyMy. Each value
            /// is made the same way: UTF-16 bytes of a source string go through BjkXsyRir, and
            /// bytes 3 and 11 are formatted, joined and uppercased. The result of BjkXsyRir must
            /// therefore be at least 12 bytes long.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static void CollectHardwareParts()
            {
                // Runs only once per process. Repeated checks reuse the collected values.
                if (V7eUqD3gUG)
                    return;
                // The flag is set before any work. If collection throws partway, later calls do
                // not retry it and keep whatever was gathered.
                V7eUqD3gUG = true;

                // The first and third parts are outside any try block, so an exception from their
                // sources propagates to the caller, such as MatchesHardwareId.
                byte[] firstPartBytes = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.BjkXsyRir(Encoding.Unicode.GetBytes(sE6AhhtCyWgEjY1lnt.bd1osHKWZC()));
                K9XUyNw1ri = firstPartBytes[3].ToString(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43358));
                K9XUyNw1ri += firstPartBytes[11].ToString(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43358));
                // Uppercased so it compares equal to the uppercased key.
                K9XUyNw1ri = K9XUyNw1ri.ToUpper();
                byte[] thirdPartBytes = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.BjkXsyRir(Encoding.Unicode.GetBytes(sE6AhhtCyWgEjY1lnt.Ecdo692CLx()));
                EooU80svp3 = thirdPartBytes[3].ToString(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43358));
                EooU80svp3 += thirdPartBytes[11].ToString(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43358));
                EooU80svp3 = EooU80svp3.ToUpper();

                // If this source fails, the WMI pass below still runs.
                try
                {
                    string str1 = sE6AhhtCyWgEjY1lnt.dn1o1BiS6aPZf1Z02R.jR6enumDI9();
                    // Only a 12-character value that differs from the KX0HrYNeb(44072) string is
                    // accepted. Anything else adds nothing.
                    if (str1 != null && str1.Length == 12 && str1 != vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(44072))
                    {
                        byte[] bytes3 = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.BjkXsyRir(Encoding.Unicode.GetBytes(str1));
                        string str2 = bytes3[3].ToString(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43358));
                        string str3 = str2 + bytes3[11].ToString(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43358));
                        string upper = str3.ToUpper();
                        // The Contains check keeps the list free of duplicates when several
                        // sources give the same value.
                        if (!sE6AhhtCyWgEjY1lnt.MUVetYRhSPsRGfp9jD.oooUjMcoEF.Contains(upper))
                            sE6AhhtCyWgEjY1lnt.MUVetYRhSPsRGfp9jD.oooUjMcoEF.Add(upper);
                    }
                }
                catch
                {
                }

                try
                {
                    // Enumerates every instance of the WMI class named by KX0HrYNeb(43854). Each
                    // instance can add one entry to oooUjMcoEF.
                    ManagementClass mc1 = new System.Management.ManagementClass(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43854));
                    ManagementObjectCollection instances1 = mc1.GetInstances();
                    foreach (ManagementObject managementObject in instances1)
                    {
                        // The per-object try means that one unreadable instance is skipped without
                        // stopping the loop.
                        try
                        {
                            if (managementObject[vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43946)] != null)
                            {
                                // The value is uppercased and the KX0HrYNeb(43970) string is
                                // removed before the length test, so separated and unseparated
                                // forms both pass as long as 12 characters remain.
                                string str = managementObject[vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43946)].ToString().ToUpper().Replace(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43970), "");
                                if (str.Length == 12 && str != vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(44072))
                                {
                                    byte[] bytes3 = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.BjkXsyRir(Encoding.Unicode.GetBytes(str));
                                    string str1 = bytes3[3].ToString(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43358));
                                    string str2 = str1 + bytes3[11].ToString(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43358));
                                    string upper = str2.ToUpper();
                                    if (!sE6AhhtCyWgEjY1lnt.MUVetYRhSPsRGfp9jD.oooUjMcoEF.Contains(upper))
                                        sE6AhhtCyWgEjY1lnt.MUVetYRhSPsRGfp9jD.oooUjMcoEF.Add(upper);
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                catch
                {
                }

                // This block fills enJUtnLyMy. An exception in any of the three fixed sources
                // skips the rest of the block, including both WMI queries.
                try
                {
                    byte[] bytes1 = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.BjkXsyRir(Encoding.Unicode.GetBytes(sE6AhhtCyWgEjY1lnt.knbofGU1O7()));
                    string str1 = bytes1[3].ToString(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43358));
                    string str2 = str1 + bytes1[11].ToString(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43358));
                    string upper1 = str2.ToUpper();
                    if (!sE6AhhtCyWgEjY1lnt.MUVetYRhSPsRGfp9jD.enJUtnLyMy.Contains(upper1))
                        sE6AhhtCyWgEjY1lnt.MUVetYRhSPsRGfp9jD.enJUtnLyMy.Add(upper1);
                    // Each of the three fixed sources adds at most one entry, and only if it is
                    // not already present.
                    byte[] bytes2 = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.BjkXsyRir(Encoding.Unicode.GetBytes(sE6AhhtCyWgEjY1lnt.qBZoHErjlH()));
                    string str3 = bytes2[3].ToString(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43358));
                    string str4 = str3 + bytes2[11].ToString(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43358));
                    string upper2 = str4.ToUpper();
                    if (!sE6AhhtCyWgEjY1lnt.MUVetYRhSPsRGfp9jD.enJUtnLyMy.Contains(upper2))
                        sE6AhhtCyWgEjY1lnt.MUVetYRhSPsRGfp9jD.enJUtnLyMy.Add(upper2);
                    byte[] bytes3 = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.BjkXsyRir(Encoding.Unicode.GetBytes(sE6AhhtCyWgEjY1lnt.JNHo2w0ucG()));
                    string str5 = bytes3[3].ToString(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43358));
                    string str6 = str5 + bytes3[11].ToString(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43358));
                    string upper3 = str6.ToUpper();
                    if (!sE6AhhtCyWgEjY1lnt.MUVetYRhSPsRGfp9jD.enJUtnLyMy.Contains(upper3))
                        sE6AhhtCyWgEjY1lnt.MUVetYRhSPsRGfp9jD.enJUtnLyMy.Add(upper3);
                    // Both WMI queries share this try, so a failure in the first query also skips
                    // the second.
                    try
                    {
                        // Searches using the KX0HrYNeb(43554) query. Rows whose property values
                        // fail the filters below contribute nothing.
                        ManagementObjectSearcher searcher1 = new ManagementObjectSearcher(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43554));
                        foreach (ManagementObject query in searcher1.Get())
                        {
                            // A row is kept only when property 43616 is present and property 43502
                            // is present and differs from both excluded values.
                            if (query[vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43616)] != null && query[vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43502)] != null && query[vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43502)].ToString() != vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43532) && query[vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43502)].ToString() != vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43542))
                            {
                                bool flag = true;
                                // A row whose property 43458 equals the KX0HrYNeb(43636) value is
                                // skipped.
                                if (query[vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43458)] != null && query[vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43458)].ToString() == vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43636))
                                    flag = false;
                                if (flag && query[vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43670)] != null)
                                {
                                    object obj = query[vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43670)];
                                    // Blank values are skipped, as are values that start with
                                    // character code 31.
                                    if (obj != null && !(obj.ToString().Trim() == string.Empty) && obj.ToString()[0] != Convert.ToChar(31))
                                    {
                                        string value = obj.ToString().Trim();
                                        if (value.Length > 0)
                                        {
                                            // Values shorter than twelve bytes after BjkXsyRir
                                            // would throw here, and the catch below would end both
                                            // queries.
                                            byte[] valueBytes = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.BjkXsyRir(Encoding.Unicode.GetBytes(value));
                                            string part = valueBytes[3].ToString(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43358));
                                            string combined = part + valueBytes[11].ToString(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43358));
                                            string upper = combined.ToUpper();
                                            if (!sE6AhhtCyWgEjY1lnt.MUVetYRhSPsRGfp9jD.enJUtnLyMy.Contains(upper))
                                                sE6AhhtCyWgEjY1lnt.MUVetYRhSPsRGfp9jD.enJUtnLyMy.Add(upper);
                                        }
                                    }
                                }
                            }
                        }
                        // Second query using KX0HrYNeb(43698). It reads the same property name as
                        // the first query but applies no row filters.
                        ManagementObjectSearcher searcher2 = new ManagementObjectSearcher(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43698));
                        ManagementObjectCollection objectCollection = searcher2.Get();
                        foreach (ManagementObject managementObject in objectCollection)
                            if (managementObject[vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43670)] != null)
                            {
                                object obj = managementObject[vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43670)];
                                // Unlike the first query, the empty test here runs before
                                // trimming, so a whitespace-only value passes this check and is
                                // caught by the length test after trimming.
                                if (obj != null && !(obj.ToString() == string.Empty) && obj.ToString()[0] != Convert.ToChar(31))
                                {
                                    // Trims the value and removes every occurrence of the
                                    // KX0HrYNeb(0) string.
                                    string value = obj.ToString().Trim().Replace(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(0), "");
                                    if (value.Length > 0)
                                    {
                                        byte[] valueBytes = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.BjkXsyRir(Encoding.Unicode.GetBytes(value));
                                        string part = valueBytes[3].ToString(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43358));
                                        string combined = part + valueBytes[11].ToString(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43358));
                                        string upper = combined.ToUpper();
                                        if (!sE6AhhtCyWgEjY1lnt.MUVetYRhSPsRGfp9jD.enJUtnLyMy.Contains(upper))
                                            sE6AhhtCyWgEjY1lnt.MUVetYRhSPsRGfp9jD.enJUtnLyMy.Add(upper);
                                    }
                                }
                            }
                    }
                    catch
                    {
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// Returns one cached code built from the first three parts of the H8YoaJQFOZ source.
            /// Only the first call does the work.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static string GetMachineCode()
            {
                // An empty cache means the code has not been computed yet, because the static
                // constructor starts it as "".
                if (sE6AhhtCyWgEjY1lnt.MUVetYRhSPsRGfp9jD.h1bU7deXMK.Length > 0)
                    return sE6AhhtCyWgEjY1lnt.MUVetYRhSPsRGfp9jD.h1bU7deXMK;
                try
                {
                    // The flags are fixed at true, true, true, false, so the fourth part never
                    // shapes the machine code.
                    string text = sE6AhhtCyWgEjY1lnt.H8YoaJQFOZ(true, true, true, false);
                    byte[] bytes = sE6AhhtCyWgEjY1lnt.vdboUXSxFS(text);
                    tMPU6hdBjMoiUtwHbD.lejMwloOne();
                    byte[] bytes2 = tMPU6hdBjMoiUtwHbD.Ta6M1qX2wg(text);
                    text = "";
                    for (int index = 0; index < bytes2.Length; ++index)
                        text += bytes2[index].ToString(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43358));
                    for (int index = 0; index < bytes.Length; ++index)
                        text += bytes[index].ToString(vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43358));
                    string str1 = text.Substring(0, 20);
                    string str2 = str1.Substring(0, 4) + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43352) + str1.Substring(4, 4) + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43352) + str1.Substring(8, 4) + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43352) + str1.Substring(12, 4) + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(43352) + str1.Substring(16, 4);
                    // The result is cached only after it is fully built, so a failure halfway
                    // leaves no partial value.
                    sE6AhhtCyWgEjY1lnt.MUVetYRhSPsRGfp9jD.h1bU7deXMK = str2;
                }
                catch
                {
                    // On any failure the KX0HrYNeb(44100) value is cached instead. Because it is
                    // not empty, every later call returns it without retrying.
                    sE6AhhtCyWgEjY1lnt.MUVetYRhSPsRGfp9jD.h1bU7deXMK = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(44100);
                }
                // Returns the cached value from either the successful path or the catch path.
                return sE6AhhtCyWgEjY1lnt.MUVetYRhSPsRGfp9jD.h1bU7deXMK;
            }

            /// <summary>
            /// Sets the starting state that the methods above rely on: an empty cache, empty part
            /// values, two empty lists and the collection flag off.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            static MUVetYRhSPsRGfp9jD()
            {
                cH8IXcwQY4Peh2qpAn.xrUtBVoaXtCT6B0w6a.GX77Ry3zOws8m();
                // An empty string, not null, because GetMachineCode reads .Length on this field.
                sE6AhhtCyWgEjY1lnt.MUVetYRhSPsRGfp9jD.h1bU7deXMK = "";
                sE6AhhtCyWgEjY1lnt.MUVetYRhSPsRGfp9jD.qAlUitUcmu = true;
                sE6AhhtCyWgEjY1lnt.MUVetYRhSPsRGfp9jD.dZcUFpEy77 = true;
                sE6AhhtCyWgEjY1lnt.MUVetYRhSPsRGfp9jD.RilUBbn1Oy = true;
                sE6AhhtCyWgEjY1lnt.MUVetYRhSPsRGfp9jD.h2PUPMDAlT = false;
                // K9XUyNw1ri and EooU80svp3 start empty so MatchesHardwareId compares against ""
                // if collection has not filled them.
                sE6AhhtCyWgEjY1lnt.MUVetYRhSPsRGfp9jD.K9XUyNw1ri = "";
                sE6AhhtCyWgEjY1lnt.MUVetYRhSPsRGfp9jD.EooU80svp3 = "";
                // The lists must exist before CollectHardwareParts adds to them or
                // MatchesHardwareId calls Contains.
                sE6AhhtCyWgEjY1lnt.MUVetYRhSPsRGfp9jD.oooUjMcoEF = new System.Collections.ArrayList();
                sE6AhhtCyWgEjY1lnt.MUVetYRhSPsRGfp9jD.enJUtnLyMy = new System.Collections.ArrayList();
                // False means the first CollectHardwareParts call does the gathering.
                sE6AhhtCyWgEjY1lnt.MUVetYRhSPsRGfp9jD.V7eUqD3gUG = false;
            }
        }

        internal partial class TAY2OLPr5Zti0HsQfR : System.Security.Cryptography.RSA
        {
            private static byte[] sharedBytes;
            /// <summary>
            /// Key length in bytes, derived from bits by the constructors below.
            /// </summary>
            private int keySizeBytes;
            /// <summary>
            /// Public key: modulus and exponent. The fields after these are the CRT private
            /// components and D, and they stay null for a public-only key.
            /// </summary>
            private sE6AhhtCyWgEjY1lnt.GwypMBBmaUfQuwjs5E modulus;
            private sE6AhhtCyWgEjY1lnt.GwypMBBmaUfQuwjs5E exponent;
            private sE6AhhtCyWgEjY1lnt.GwypMBBmaUfQuwjs5E primeP;
            private sE6AhhtCyWgEjY1lnt.GwypMBBmaUfQuwjs5E primeQ;
            private sE6AhhtCyWgEjY1lnt.GwypMBBmaUfQuwjs5E exponentP;
            private sE6AhhtCyWgEjY1lnt.GwypMBBmaUfQuwjs5E exponentQ;
            private sE6AhhtCyWgEjY1lnt.GwypMBBmaUfQuwjs5E coefficient;
            private sE6AhhtCyWgEjY1lnt.GwypMBBmaUfQuwjs5E privateExponent;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public TAY2OLPr5Zti0HsQfR()
            {
                cH8IXcwQY4Peh2qpAn.xrUtBVoaXtCT6B0w6a.GX77Ry3zOws8m();
                // 128 bytes corresponds to 1024 bits.
                this.keySizeBytes = 128;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public TAY2OLPr5Zti0HsQfR(int keySize)
            {
                cH8IXcwQY4Peh2qpAn.xrUtBVoaXtCT6B0w6a.GX77Ry3zOws8m();
                // Integer division, so 2048 bits gives 256 bytes and 1020 gives 127 bytes.
                this.keySizeBytes = keySize / 8;
            }
            /// <summary>
            /// Parses an XML key by walking its elements and matching each one against eight
            /// component names. Elements that match nothing are skipped. Any node type other than
            /// an element or end element throws ArgumentException.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void FromXmlString(string xml)
            {
                System.IO.StringReader input = new System.IO.StringReader(xml);
                System.Xml.XmlTextReader xmlTextReader = new System.Xml.XmlTextReader(input);
                // No resolver and ignored DTDs mean external entities and DTD content are never
                // fetched or processed while parsing.
                xmlTextReader.XmlResolver = null;
                xmlTextReader.DtdProcessing = System.Xml.DtdProcessing.Ignore;
                // Every component is cleared first, so parts of a previously loaded key cannot mix
                // with the new one when the XML omits them.
                this.privateExponent = null;
                this.modulus = this.exponent = this.primeP = this.primeQ = this.exponentP = this.exponentQ = this.coefficient = null;
                while (true)
                {
                    // MoveToContent skips whitespace, comments and processing instructions. It
                    // returns None at end of input, which ends the method.
                    switch (xmlTextReader.MoveToContent())
                    {
                        case System.Xml.XmlNodeType.None:
                            return;
                        case System.Xml.XmlNodeType.Element:
                            string name = xmlTextReader.Name;
                            // When gUDUmM07Cn returns true for a name, the loop continues at once.
                            // The ref argument names the field that the element fills.
                            if (this.gUDUmM07Cn(xmlTextReader, name, vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(44152), ref this.modulus))
                                continue;
                            if (this.gUDUmM07Cn(xmlTextReader, name, vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(44170), ref this.exponent))
                                continue;
                            if (this.gUDUmM07Cn(xmlTextReader, name, vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(44190), ref this.primeP))
                                continue;
                            if (this.gUDUmM07Cn(xmlTextReader, name, vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(44196), ref this.primeQ))
                                continue;
                            if (this.gUDUmM07Cn(xmlTextReader, name, vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(44202), ref this.exponentP))
                                continue;
                            if (this.gUDUmM07Cn(xmlTextReader, name, vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(44210), ref this.exponentQ))
                                continue;
                            if (this.gUDUmM07Cn(xmlTextReader, name, vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(44218), ref this.coefficient))
                                continue;
                            if (this.gUDUmM07Cn(xmlTextReader, name, vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(44238), ref this.privateExponent))
                                continue;
                            // An element with no matching name has its text content read and
                            // discarded.
                            xmlTextReader.ReadString();
                            continue;
                        case System.Xml.XmlNodeType.EndElement:
                            // Consumes closing tags so the loop can move on to the next sibling or
                            // parent.
                            xmlTextReader.ReadEndElement();
                            continue;
                        default:
                            // Any other node type, such as stray text at content level, is
                            // rejected.
                            throw new System.ArgumentException();
                    }
                }
            }
            /// <summary>
            /// Wraps each byte array in GwypMBBmaUfQuwjs5E. Modulus and Exponent are always
            /// wrapped. Each private component becomes null when its array is missing.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void ImportParameters(System.Security.Cryptography.RSAParameters parameters)
            {
                this.modulus = new sE6AhhtCyWgEjY1lnt.GwypMBBmaUfQuwjs5E(parameters.Modulus);
                this.exponent = new sE6AhhtCyWgEjY1lnt.GwypMBBmaUfQuwjs5E(parameters.Exponent);
                this.primeP = parameters.P != null ? new sE6AhhtCyWgEjY1lnt.GwypMBBmaUfQuwjs5E(parameters.P) : null;
                this.primeQ = parameters.Q != null ? new sE6AhhtCyWgEjY1lnt.GwypMBBmaUfQuwjs5E(parameters.Q) : null;
                this.exponentP = parameters.DP != null ? new sE6AhhtCyWgEjY1lnt.GwypMBBmaUfQuwjs5E(parameters.DP) : null;
                this.exponentQ = parameters.DQ != null ? new sE6AhhtCyWgEjY1lnt.GwypMBBmaUfQuwjs5E(parameters.DQ) : null;
                this.coefficient = parameters.InverseQ != null ? new sE6AhhtCyWgEjY1lnt.GwypMBBmaUfQuwjs5E(parameters.InverseQ) : null;
                this.privateExponent = parameters.D != null ? new sE6AhhtCyWgEjY1lnt.GwypMBBmaUfQuwjs5E(parameters.D) : null;
            }
            /// <summary>
            /// The public part is always exported. With includePrivateParameters true, every
            /// private field must already be set, or calling bsNU3SpURk on a null field throws
            /// NullReferenceException.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override System.Security.Cryptography.RSAParameters ExportParameters(bool includePrivateParameters)
            {
                // Starts from the default struct, so the private arrays stay null when they are
                // not requested.
                System.Security.Cryptography.RSAParameters rsaParameters = new System.Security.Cryptography.RSAParameters();
                rsaParameters.Modulus = this.modulus.bsNU3SpURk();
                rsaParameters.Exponent = this.exponent.bsNU3SpURk();
                if (includePrivateParameters)
                {
                    rsaParameters.P = this.primeP.bsNU3SpURk();
                    rsaParameters.Q = this.primeQ.bsNU3SpURk();
                    rsaParameters.DP = this.exponentP.bsNU3SpURk();
                    rsaParameters.DQ = this.exponentQ.bsNU3SpURk();
                    rsaParameters.InverseQ = this.coefficient.bsNU3SpURk();
                    rsaParameters.D = this.privateExponent.bsNU3SpURk();
                }
                // Returned by value. Only the arrays from bsNU3SpURk are referenced by it.
                return rsaParameters;
            }
        }
    }
}
