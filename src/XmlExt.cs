using System.Globalization;
using System.Xml;

namespace Scada
{
    /// <summary>
    /// Reads and writes the child elements of XML nodes.
    /// </summary>
    public static class XmlExt
    {
        /// <summary>
        /// Gets the text of the child element, or the default value when the child is absent.
        /// </summary>
        public static string GetChildAsString(this XmlNode parentXmlNode, string childNodeName, string defaultValue)
        {
            XmlElement? childElem = parentXmlNode[childNodeName];
            return childElem == null ? defaultValue : childElem.InnerText;
        }

        /// <summary>
        /// Gets the child element as an integer in the invariant culture, or the default value when
        /// the child is absent.
        /// </summary>
        public static int GetChildAsInt(this XmlNode parentXmlNode, string childNodeName, int defaultValue)
        {
            XmlElement? childElem = parentXmlNode[childNodeName];
            return childElem == null ? defaultValue : int.Parse(childElem.InnerText, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Appends a child element whose text is the value in the invariant culture.
        /// </summary>
        public static void AppendElem(this XmlElement parentXmlElem, string elemName, object value)
        {
            XmlElement childElem = parentXmlElem.OwnerDocument.CreateElement(elemName);
            childElem.InnerText = Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
            parentXmlElem.AppendChild(childElem);
        }
    }
}
