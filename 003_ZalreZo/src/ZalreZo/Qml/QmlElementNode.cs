/*
 * Wraps System.Xml nodes so callers read manifests through names, attribute lookups and XPath
 * selections without touching the XML classes. Each SelectSingleNode or Nodes call builds fresh
 * wrappers over the same underlying nodes. Changes made through one wrapper, such as
 * Attributes.Add, therefore show in all of them and in the written output. Writing goes through
 * WriteNodes, which turns the wrapped nodes into an XML fragment.
 */
using System.Collections;
using System.Globalization;
using System.IO;
using System.Xml;

namespace ZalreZo.Qml
{
    /// <summary>
    /// Element of a Qml tree: a live view on an XmlElement (on the XmlDocument for a <see cref="QmlDocument"/>).
    /// </summary>
    public class QmlElementNode : QmlNode
    {
        protected readonly XmlNode mNode;

        internal QmlElementNode(XmlNode aNode)
        {
            mNode = aNode;
            // For the XmlDocument of a QmlDocument the cast gives null, and the collection then
            // reports every attribute as absent.
            Attributes = new QmlAttributeCollection(aNode as XmlElement);
        }

        public QmlAttributeCollection Attributes { get; private set; }

        public string TagName
        {
            get { return mNode.Name; }
        }

        public string InnerText
        {
            get { return mNode.InnerText; }
        }

        public QmlNodeList Nodes
        {
            // A new list is built on each call; non-element children such as text or comments are
            // kept as preformatted nodes.
            get { return new QmlNodeList(mNode.ChildNodes); }
        }

        /// <summary>
        /// Attribute aAttribute of the first element at aChild; aDefault if either is absent.
        /// </summary>
        public string this[string aChild, string aAttribute, string aDefault]
        {
            get
            {
                QmlElementNode lChild = SelectSingleNode(aChild);
                return lChild == null ? aDefault : lChild.Attributes[aAttribute, aDefault];
            }
        }

        public string GetOptionalAttribute(string aName)
        {
            return Attributes[aName];
        }

        public int GetOptionalAttributeAsInt(string aName, int aDefault)
        {
            string lValue = Attributes[aName];
            // Parsed with the invariant culture, so "1200" gives 1200 whatever the user's locale.
            // An absent attribute gives aDefault, while text that is not a number makes int.Parse
            // throw.
            return lValue == null ? aDefault : int.Parse(lValue, CultureInfo.InvariantCulture);
        }

        public QmlNodeList SelectNodes(string aXPath)
        {
            return new QmlNodeList(mNode.SelectNodes(aXPath));
        }

        /// <summary>
        /// The first element at aXPath, or null.
        /// </summary>
        public QmlElementNode SelectSingleNode(string aXPath)
        {
            // A match that is not an element, such as an attribute or text node, is treated like
            // no match.
            XmlElement lElement = mNode.SelectSingleNode(aXPath) as XmlElement;
            return lElement == null ? null : new QmlElementNode(lElement);
        }

        public override void WriteTo(TextWriter aWriter, QmlWriteSettings aSettings)
        {
            WriteNodes(aWriter, aSettings, new[] { mNode });
        }

        protected static void WriteNodes(TextWriter aWriter, QmlWriteSettings aSettings, IEnumerable aNodes)
        {
            // A null or empty IndentChars turns indenting off.
            string lIndent = (aSettings ?? new QmlWriteSettings()).IndentChars;
            XmlWriterSettings lSettings = new XmlWriterSettings
            {
                ConformanceLevel = ConformanceLevel.Fragment,
                OmitXmlDeclaration = true,
                Indent = !string.IsNullOrEmpty(lIndent),
                IndentChars = lIndent ?? string.Empty
            };
            using (XmlWriter lWriter = XmlWriter.Create(aWriter, lSettings))
            {
                foreach (XmlNode lNode in aNodes)
                {
                    // Declarations are left out here; QmlDocument writes its own when asked to.
                    if (!(lNode is XmlDeclaration))
                    {
                        lNode.WriteTo(lWriter);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The attributes of a <see cref="QmlElementNode"/>.
    /// </summary>
    public class QmlAttributeCollection
    {
        private readonly XmlElement mElement;

        internal QmlAttributeCollection(XmlElement aElement)
        {
            mElement = aElement;
        }

        /// <summary>
        /// Value of the attribute; null if absent.
        /// </summary>
        public string this[string aName]
        {
            get { return mElement != null && mElement.HasAttribute(aName) ? mElement.GetAttribute(aName) : null; }
        }

        public string this[string aName, string aDefault]
        {
            get { return this[aName] ?? aDefault; }
        }

        /// <summary>
        /// "true"/"1" or "false"/"0" (any case); aDefault if absent or else.
        /// </summary>
        public bool this[string aName, bool aDefault]
        {
            get
            {
                string lValue = (this[aName] ?? string.Empty).Trim().ToLowerInvariant();
                // Example: "Yes" gives false with aDefault false and true with aDefault true. "
                // FALSE " gives false either way, after trimming and lowering.
                return lValue == "true" || lValue == "1" || (aDefault && lValue != "false" && lValue != "0");
            }
        }

        /// <summary>
        /// Adds the attribute or replaces its value.
        /// </summary>
        public void Add(string aName, string aValue)
        {
            mElement.SetAttribute(aName, aValue);
        }
    }
}
