/*
 * Writes its text as a CDATA section, or as escaped XML when the text holds "]]>", which would end
 * the CDATA early. Null or empty text writes nothing.
 */
using System.IO;

namespace ZalreZo.Qml
{
    public class QmlSmartTextNode : QmlTextNodeBase
    {
        public QmlSmartTextNode(string aText)
            : base(aText)
        {
        }

        public override void WriteTo(TextWriter aWriter, QmlWriteSettings aSettings)
        {
            if (string.IsNullOrEmpty(mText))
                return;

            if (mText.Contains(@"]]>"))
            {
                aWriter.Write(QmlNode.EscapeXml(mText));
                return;
            }

            WriteCData(aWriter, mText);
        }
    }
}
