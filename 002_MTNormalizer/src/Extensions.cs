using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace MT_Normalizer
{
    /// <summary>
    /// Provide extension methods for XML processing.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Remove the input node from XML.
        /// </summary>
        /// <param name="node">The node to be removed.</param>
        /// <returns>The removed node.</returns>
        public static XmlNode RemoveFromParent(this XmlNode node)
        {
            // A null node returns null, but a node with no parent (detached, or a document itself)
            // throws NullReferenceException on ParentNode.
            return node != null ? node.ParentNode.RemoveChild(node) : null;
        }

        /// <summary>
        /// Remove white space from self.
        /// </summary>
        /// <param name="self">The string from which white space needs to be removed.</param>
        /// <returns>The string with white space removed.</returns>
        public static string RemoveWhiteSpace(this string self)
        {
            // Throws on a null string. Removes every Unicode whitespace character, inner ones too:
            // "a b\tc" becomes "abc".
            return new string(self.Where(c => !char.IsWhiteSpace(c)).ToArray());
        }

        /// <summary>
        /// Add text values in XML elementes.
        /// </summary>
        /// <param name="xe">The XML element whose text values will be added.</param>
        /// <returns>The text values in the XML element.</returns>
        public static string ShallowValue(this XElement xe)
        {
            // Only direct text children (including CDATA) are joined; text inside child elements
            // is skipped, so <a>x<b>y</b>z</a> gives "xz". Returns "" when there is no text.
            return xe.Nodes().OfType<XText>().Aggregate(new StringBuilder(),
                (s, c) => s.Append(c.Value),
                s => s.ToString());
        }
    }
}
