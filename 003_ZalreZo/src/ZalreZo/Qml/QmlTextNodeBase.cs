using System.IO;

namespace ZalreZo.Qml
{
    /// <summary>
    /// Base of the Qml nodes that write a text of their own.
    /// </summary>
    public abstract class QmlTextNodeBase : QmlNode
    {
        protected string mText;

        protected QmlTextNodeBase(string aText)
        {
            mText = aText;
        }

        protected static void WriteCData(TextWriter aWriter, string aText)
        {
            aWriter.Write("<![CDATA[");
            aWriter.Write(aText);
            aWriter.Write("]]>");
        }
    }
}
