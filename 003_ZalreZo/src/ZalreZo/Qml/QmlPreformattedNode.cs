/*
 * Writes the inherited mText to the writer unchanged, ignoring the write settings.
 */
using System.IO;

namespace ZalreZo.Qml
{
	public class QmlPreformattedNode : QmlTextNodeBase
	{
		public QmlPreformattedNode( string aPreformattedText ) : base( aPreformattedText ) { }

		public override void WriteTo( TextWriter pWriter, QmlWriteSettings aSettings )
		{
			pWriter.Write( mText );
		}

	}
}
