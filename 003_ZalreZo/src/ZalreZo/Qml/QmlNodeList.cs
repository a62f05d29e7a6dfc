using System.Collections.Generic;
using System.Xml;

namespace ZalreZo.Qml
{
    /// <summary>
    /// Nodes selected from or contained in a <see cref="QmlElementNode"/>.
    /// </summary>
    public class QmlNodeList : List<QmlNode>
    {
        internal QmlNodeList(XmlNodeList aNodes)
        {
            foreach (XmlNode lNode in aNodes)
            {
                Add(QmlNode.Wrap(lNode));
            }
        }
    }
}
