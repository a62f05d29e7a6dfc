using System.IO;
using System.Security;
using System.Xml;

namespace ZalreZo.Qml
{
    /// <summary>
    /// Base of the nodes of a Qml (XML) tree.
    /// </summary>
    public abstract class QmlNode
    {
        /// <summary>
        /// Writes the node as XML text.
        /// </summary>
        public abstract void WriteTo(TextWriter aWriter, QmlWriteSettings aSettings);

        /// <summary>
        /// Escapes the XML special characters of a text.
        /// </summary>
        public static string EscapeXml(string aText)
        {
            return SecurityElement.Escape(aText);
        }

        internal static QmlNode Wrap(XmlNode aNode)
        {
            if (aNode is XmlElement)
            {
                return new QmlElementNode(aNode);
            }
            return new QmlPreformattedNode(aNode.OuterXml);
        }
    }
}
