using System.IO;
using System.Text;
using System.Xml;

namespace MT_Normalizer
{
    /// <summary>
    /// Formats XML in the standard fashion with forward slash on the last node.
    /// </summary>
    public static class PrettyXmlFormatter
    {
        /// <summary>
        /// Format the XML into the standard fashion with forward slash on the last node.
        /// </summary>
        /// <param name="doc">The XML to be formatted.</param>
        /// <returns>The formatted XML string.</returns>
        public static string GetPrettyXml(XmlDocument doc)
        {
            var settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = "\t";
            settings.NewLineChars = System.Environment.NewLine;
            // Replace rewrites line breaks inside text content to NewLineChars as well, not just
            // those between elements.
            settings.NewLineHandling = NewLineHandling.Replace;

            // A plain StringWriter reports UTF-16, and the XML declaration takes its encoding from
            // the writer, so this override makes it read utf-8. The string itself is still UTF-16
            // in memory.
            var stringWriter = new StringWriterWithEncoding(Encoding.UTF8);
            // Disposing the writer flushes it; reading stringWriter before this block ends could
            // return partial output.
            using (var xmlWriter = XmlWriter.Create(stringWriter, settings))
            {
                doc.Save(xmlWriter);
            }

            return stringWriter.ToString();
        }

        private sealed class StringWriterWithEncoding : StringWriter
        {
            private readonly Encoding _encoding;
            public StringWriterWithEncoding(Encoding encoding)
            {
                this._encoding = encoding;
            }

            public override Encoding Encoding
            {
                get { return _encoding; }
            }
        }
    }
}
