using System;

namespace Strings
{
    /// <summary>
    /// The tool's own strings live in a hidden table that is not part of this source; each call
    /// names the string by its offset. No text stands in for them.
    /// </summary>
    public static class LiteralTable
    {
        public static string KX0HrYNeb(int offset)
        {
            throw new NotSupportedException("Hidden string at offset " + offset + " is not available");
        }
    }
}
