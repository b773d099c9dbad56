using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;

namespace q3M46USWNZOh5IOeE3
{
    /// <summary>
    /// The members of the licence helper (sE6AhhtCyWgEjY1lnt.cs) that it uses and does not hold.
    /// Nothing in the program calls the helper, and no key is made for it.
    /// </summary>
    internal sealed partial class sE6AhhtCyWgEjY1lnt
    {
        // The sources of the four hardware parts: 1 the processor, 2 a network adapter, 3 the
        // machine, 4 a fixed volume (the three pipelines A, B and C take the first, second and
        // third volume).
        internal static string bd1osHKWZC() => Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER") ?? Environment.ProcessorCount.ToString();

        internal static string Ecdo692CLx() => Environment.MachineName;

        internal static string knbofGU1O7() => Volume(0);

        internal static string qBZoHErjlH() => Volume(1);

        internal static string JNHo2w0ucG() => Volume(2);

        // Throws where the machine has fewer fixed volumes.
        private static string Volume(int index)
        {
            DriveInfo drive = DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.Fixed).ElementAt(index);
            return drive.Name + drive.TotalSize;
        }

        internal static class dn1o1BiS6aPZf1Z02R
        {
            // The physical address of the first adapter that has one, 12 hex digits.
            internal static string jR6enumDI9() => NetworkInterface.GetAllNetworkInterfaces().Select(n => n.GetPhysicalAddress().ToString()).FirstOrDefault(a => a.Length == 12);
        }

        // The raw hardware text of the parts chosen, for pipelines A, B and C.
        internal static string H8YoaJQFOZ(bool usePart1, bool usePart2, bool usePart3, bool usePart4) => Parts(usePart1, usePart2, usePart3, usePart4, knbofGU1O7);

        internal static string OS2olPH8ZM(bool usePart1, bool usePart2, bool usePart3, bool usePart4) => Parts(usePart1, usePart2, usePart3, usePart4, qBZoHErjlH);

        internal static string u2hohlgMJB(bool usePart1, bool usePart2, bool usePart3, bool usePart4) => Parts(usePart1, usePart2, usePart3, usePart4, JNHo2w0ucG);

        private static string Parts(bool usePart1, bool usePart2, bool usePart3, bool usePart4, Func<string> volume)
        {
            return (usePart1 ? bd1osHKWZC() : "") + (usePart2 ? dn1o1BiS6aPZf1Z02R.jR6enumDI9() : "") + (usePart3 ? Ecdo692CLx() : "") + (usePart4 ? volume() : "");
        }

        // The hardware ids A, B and C are the raw texts; GetFormattedHardwareIdA..C turn them into codes.
        internal static string LLnoXs6grU(bool usePart1, bool usePart2, bool usePart3, bool usePart4) => H8YoaJQFOZ(usePart1, usePart2, usePart3, usePart4);

        internal static string Vfqo96UJLh(bool usePart1, bool usePart2, bool usePart3, bool usePart4) => OS2olPH8ZM(usePart1, usePart2, usePart3, usePart4);

        internal static string zkDoVwU79F(bool usePart1, bool usePart2, bool usePart3, bool usePart4) => u2hohlgMJB(usePart1, usePart2, usePart3, usePart4);

        // The hash of a raw text, the second half of a code.
        internal static byte[] vdboUXSxFS(string text) => vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.BjkXsyRir(Encoding.Unicode.GetBytes(text));

        internal partial class MUVetYRhSPsRGfp9jD
        {
            // The cached machine code; empty until GetMachineCode has built it.
            internal static string h1bU7deXMK;

            internal static bool qAlUitUcmu;
            internal static bool dZcUFpEy77;
            internal static bool RilUBbn1Oy;
            internal static bool h2PUPMDAlT;

            // The stored parts 1 and 3, and the lists of parts 2 (adapters) and 4 (volumes).
            internal static string K9XUyNw1ri;
            internal static string EooU80svp3;
            internal static ArrayList oooUjMcoEF;
            internal static ArrayList enJUtnLyMy;

            // Set once CollectHardwareParts has run.
            internal static bool V7eUqD3gUG;
        }

        /// <summary>
        /// A non-negative big integer held from the big-endian bytes of an RSA parameter.
        /// </summary>
        internal sealed class GwypMBBmaUfQuwjs5E
        {
            private readonly BigInteger value;

            internal GwypMBBmaUfQuwjs5E(byte[] bytes)
            {
                value = new BigInteger(Enumerable.Reverse(bytes).Concat(new byte[] { 0 }).ToArray());
            }

            // Back to big-endian bytes, without the sign byte.
            internal byte[] bsNU3SpURk()
            {
                byte[] bytes = value.ToByteArray();
                int length = bytes.Length > 1 && bytes[bytes.Length - 1] == 0 ? bytes.Length - 1 : bytes.Length;
                return bytes.Take(length).Reverse().ToArray();
            }
        }

        internal partial class TAY2OLPr5Zti0HsQfR
        {
            // Reads the element's base64 text into field when the element is the one named.
            private bool gUDUmM07Cn(System.Xml.XmlTextReader reader, string name, string element, ref GwypMBBmaUfQuwjs5E field)
            {
                if (name != element)
                    return false;
                field = new GwypMBBmaUfQuwjs5E(Convert.FromBase64String(reader.ReadString()));
                return true;
            }
        }
    }

    /// <summary>
    /// The first hash of a code: lejMwloOne makes a new hasher before each Ta6M1qX2wg.
    /// </summary>
    internal static class tMPU6hdBjMoiUtwHbD
    {
        private static HashAlgorithm hasher;

        internal static void lejMwloOne() => hasher = SHA1.Create();

        internal static byte[] Ta6M1qX2wg(string text) => hasher.ComputeHash(Encoding.UTF8.GetBytes(text));
    }
}

namespace cH8IXcwQY4Peh2qpAn
{
    internal static class xrUtBVoaXtCT6B0w6a
    {
        // Runs first in the licence helper's constructors; there is nothing to set up.
        internal static void GX77Ry3zOws8m()
        {
        }
    }
}
