using System.Runtime.InteropServices;
using System.Text;
using System.ComponentModel;
using System.Collections;

namespace ZalreZo.Settings
{
	/// <summary>
	/// A instance of this class represents an .ini settings file
	/// </summary>
	public class IniSettings : BaseSettings
	{
		[DllImport( "kernel32", EntryPoint = "WritePrivateProfileString", SetLastError = true )]
		static extern bool WritePrivateProfileString( string section, string key, string val, string filePath );
		[DllImport( "kernel32", EntryPoint = "GetPrivateProfileString", SetLastError = true )]
		static extern int GetPrivateProfileString( string section, string key, string def, StringBuilder retVal, int size, string filePath );

		string mPath;
		readonly Hashtable mKeyHash;

		public override string FullFilename
		{
			get
			{
				return mPath;
			}
			set
			{
				mPath = value;
			}
		}

		/// <summary>
		/// Create settings instance for the .ini file with the given
		/// path (either full or just filename)
		/// </summary>
		/// <param name="INIPath"></param>
		public IniSettings( string INIPath )
		{
			mPath = INIPath;

			mKeyHash = new Hashtable();
		}

		/// <summary>
		/// Write the specified key-value-pair to the given section of this .ini file
		/// </summary>
		/// <param name="pSectionName"></param>
		/// <param name="pKey"></param>
		/// <param name="pValue"></param>
		public override void WriteValue( string pSectionName, string pKey, string pValue )
		{
			mKeyHash[ AssembleCombinedKey( pSectionName, pKey ) ] = pValue;

			bool lResult = WritePrivateProfileString( pSectionName, pKey, pValue, mPath );

			if( false == lResult )
				throw new Win32Exception( Marshal.GetLastWin32Error(), "Wrong return code '" + Marshal.GetLastWin32Error() + "'!" );
		}

		/// <summary>
		/// Read a value from the given section and key of this .ini file
		/// </summary>
		/// <param name="pSection"></param>
		/// <param name="pKey"></param>
		/// <returns></returns>
		public override string ReadValue( string pSection, string pKey )
		{
			string lValue = (string)mKeyHash[ AssembleCombinedKey( pSection, pKey ) ];

			if( lValue == null )
			{
				StringBuilder nResultStringBuilder = new StringBuilder( 255 );
				GetPrivateProfileString( pSection, pKey, "", nResultStringBuilder, 255, mPath );

				lValue = nResultStringBuilder.ToString();
				mKeyHash.Add( AssembleCombinedKey( pSection, pKey ), lValue );
			}

			return lValue;
		}

		string AssembleCombinedKey( string pSection, string pKey )
		{
			return pSection + "/" + pKey;
		}
	}
}
