namespace ZalreZo.Data
{
	//---------------------------------------------------------------------------
	// This is a very simple decoder. It ONLY supports a cut down version of the der format.
	// That means there are no nested tags, basically it only supports sequence, octet, and the modulo key.
	//---------------------------------------------------------------------------
	public class SimpleDerDecoder
	{
		int    mTagCode;
		int    mTagLength;

		int    mPos;
		byte[] mData;

		//---------------------------------------------------------------------------
		// Properties
		//---------------------------------------------------------------------------
		public int TagCode
		{
			get { return mTagCode; }
		}

		public int TagLength
		{
			get { return mTagLength; }
		}

		//---------------------------------------------------------------------------
		// Construction
		//---------------------------------------------------------------------------
		public SimpleDerDecoder( byte[] pData )
		{
			mData = pData;
			mPos = 0;
		}

		//---------------------------------------------------------------------------

		bool GetByte( out byte pByte )
		{
			pByte = 0;
			if( mPos >= mData.Length )
				return false;

			pByte = mData[ mPos++ ];
			return true;
		}

		//---------------------------------------------------------------------------

		bool ReadLength()
		{
			byte lByte;
			if( !GetByte( out lByte ) )
				return false;

			int lNibbleCount = lByte;

			if( ( lByte & 0x80 ) == 0 )
			{ // Short form
				mTagLength = lByte;
				return true; // Most tags have 0x80 >= length
			}

			// Long form
			mTagLength = 0;
			lNibbleCount &= 0x7f; // Get rid of the top bit

			while( --lNibbleCount >= 0 )
			{
				if( !GetByte( out lByte ) )
					return false;

				mTagLength = ( mTagLength << 8 ) | lByte;
			}

			return true;
		}

		//---------------------------------------------------------------------------

		public bool ReadTag()
		{
			byte lCode;
			if( !GetByte( out lCode ) )
				return false;

			mTagCode = lCode; // Note - NOT converted to a string with BER-TLV. No outer tags in this version.

			return ReadLength();
		}

		//---------------------------------------------------------------------------

		public byte[] ReadInteger()
		{
			byte[] lInteger;

			if( mData[ mPos ] == 0 && mTagLength > 1 )
			{
				lInteger = new byte[ mTagLength - 1 ];
				System.Array.Copy( mData, mPos + 1, lInteger, 0, mTagLength - 1 ); // Remove leading zero

			}
			else
			{
				lInteger = new byte[ mTagLength ];
				System.Array.Copy( mData, mPos, lInteger, 0, mTagLength );
			}

			mPos += mTagLength;

			return lInteger;
		}
	}
}
