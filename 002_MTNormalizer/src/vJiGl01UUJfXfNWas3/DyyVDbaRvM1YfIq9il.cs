using System;
using System.Security.Cryptography;

namespace vJiGl01UUJfXfNWas3
{
    /// <summary>
    /// The program reads many of its own strings from a hidden table by offset. The table is not
    /// part of the source, so a job that reads one stops here with the offset it asked for. Every
    /// other accessor of hidden strings forwards to KX0HrYNeb.
    /// </summary>
    public static class DyyVDbaRvM1YfIq9il
    {
        public static string KX0HrYNeb(int offset)
        {
            throw new NotSupportedException("The hidden string at offset " + offset + " is not available.");
        }

        /// <summary>
        /// The hash of the licence helper's hardware parts (MD5, 16 bytes; the callers read bytes 3
        /// and 11).
        /// </summary>
        public static byte[] BjkXsyRir(byte[] data)
        {
            using (MD5 md5 = MD5.Create())
                return md5.ComputeHash(data);
        }
    }
}

namespace MT_Normalizer
{
    public static class Runtime1
    {
        public static string AvQWFNLASpRdeoT7QPma(int offset) => vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(offset);

        /// <summary>
        /// Runs before a handler reads its hidden strings; there is nothing to prepare, the reads
        /// themselves stop the job.
        /// </summary>
        public static void PreCheck()
        {
        }
    }

    public static class GlobalData
    {
        public static string GetString(int offset) => vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(offset);
    }

    public static class StringResources
    {
        public static string Get(int offset) => vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(offset);
    }
}
