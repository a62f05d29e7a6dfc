using System.IO;
using System.Xml;

namespace ZalreZo.Qml
{
    /// <summary>
    /// A Qml (XML) document; paths start with the name of the root element.
    /// </summary>
    public class QmlDocument : QmlElementNode
    {
        private QmlDocument(XmlDocument aDocument)
            : base(aDocument)
        {
            WriteXmlDeclaration = aDocument.FirstChild is XmlDeclaration;
        }

        /// <summary>
        /// Write an XML declaration first (initially: as the source had one).
        /// </summary>
        public bool WriteXmlDeclaration { get; set; }

        public static QmlDocument CreateFromFile(string aFilename, XmlReaderSettings aSettings = null)
        {
            XmlDocument lDocument = new XmlDocument();
            using (XmlReader lReader = XmlReader.Create(aFilename, aSettings))
            {
                lDocument.Load(lReader);
            }
            return new QmlDocument(lDocument);
        }

        public static QmlDocument ToQml(XmlDocument aDocument)
        {
            return new QmlDocument(aDocument);
        }

        public override void WriteTo(TextWriter aWriter, QmlWriteSettings aSettings)
        {
            if (WriteXmlDeclaration)
            {
                aWriter.WriteLine("<?xml version=\"1.0\" encoding=\"{0}\"?>", aWriter.Encoding.WebName);
            }
            WriteNodes(aWriter, aSettings, mNode.ChildNodes);
        }
    }
}
