using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using System.Reflection;
using ZalreZo.Win32;

namespace ZalreZo.StaticUtils
{
	public static class Win32Utils
	{
		#region API

		public static bool IsFileExtensionRegistered( string aExtension )
		{
			var key = Registry.CurrentUser;
			// The per-user classes are checked first; ClassesRoot then also covers the
			// machine-wide ones.
			var subkey = key.OpenSubKey( @"Software\Classes\." + aExtension.ToLower() );
			if( subkey != null )
				return true;

			key = Registry.ClassesRoot;
			subkey = key.OpenSubKey( "." + aExtension.ToLower() );
			return (subkey != null);
		}

		public static void RegisterFileExtension( string aExtension, string aDescription, string[] aVerbs )
		{
			var verbSet = new RegistryVerb[aVerbs.Length];
			for( int i = 0; i < aVerbs.Length; ++i )
			{
				RegistryVerb  verb = new RegistryVerb();
				// Each entry is "display name|command"; one without '|' throws at splitted[1].
				var splitted = aVerbs[i].Split( '|' );
				verb.keyName = FileUtils.ToTechnicalName( splitted[0], null );
				verb.displayName = splitted[0];
				verb.command = splitted[1];
				verbSet[i] = verb;
			}
			// The icon is index 0 of the entry assembly's file.
			RegisterFileExtension( aExtension, aDescription, Assembly.GetEntryAssembly().Location + ",0", verbSet );
		}

		public static void RegisterFileExtension( string aExtension, string aDescription, string aDefaultIcon, RegistryVerb[] aVerbs )
		{
			RegisterFileExtension( aExtension, aDescription, aDefaultIcon, aVerbs, false );
		}

		public static void RegisterFileExtension( string aExtension, string aDescription, string aDefaultIcon, RegistryVerb[] aVerbs, bool aAllUsers )
		{
			RegistryKey root;
			string rootKeyName;
			if( false == aAllUsers )
			{
				root = Registry.CurrentUser;
				rootKeyName = "Software\\Classes\\";
			}
			else
			{
				root = Registry.ClassesRoot;
				rootKeyName = string.Empty;
			}

			var extensionKeyName = "." + aExtension.ToLower();
			var extensionKey = root.OpenSubKey( rootKeyName + extensionKeyName, true ) ?? root.CreateSubKey( rootKeyName + extensionKeyName );

			// An existing class name is kept, so description, icon and verbs go to the class the
			// extension already points to; otherwise e.g. "txt" gets "TXTFile".
			var fileClassName = (string)extensionKey.GetValue( string.Empty, null );
			if( null == fileClassName )
			{
				// local file extension does not exist. this means we are free to change the content
				fileClassName = aExtension.ToUpper() + "File";
				extensionKey.SetValue( string.Empty, fileClassName );
			}

			var fileClassKey = root.OpenSubKey( rootKeyName + fileClassName, true ) ?? root.CreateSubKey( rootKeyName + fileClassName );

			var fileDescription = (string)fileClassKey.GetValue( string.Empty, null );
			// An existing description is not overwritten, whereas a non-empty icon always replaces
			// the old one.
			if( null == fileDescription )
			{
				fileClassKey.SetValue( string.Empty, aDescription );
			}

			// default icon
			var defaultIconKey = fileClassKey.OpenSubKey( "DefaultIcon", true ) ?? fileClassKey.CreateSubKey( "DefaultIcon" );
			if( false == string.IsNullOrEmpty( aDefaultIcon ) )
			{
				defaultIconKey.SetValue( string.Empty, aDefaultIcon );
			}

			// verbs
			var shellVerbsKey = fileClassKey.OpenSubKey( "shell", true ) ?? fileClassKey.CreateSubKey( "shell" );
			foreach( var verb in aVerbs )
			{
				// A verb with the same key name is overwritten; other verbs of the class stay.
				var verbKey = shellVerbsKey.OpenSubKey( verb.keyName, true ) ?? shellVerbsKey.CreateSubKey( verb.keyName );
				verbKey.SetValue( string.Empty, verb.displayName );

				var cmdKey = verbKey.OpenSubKey( "command", true ) ?? verbKey.CreateSubKey( "command" );
				cmdKey.SetValue( string.Empty, verb.command );
			}
		}

		public static void UnregisterFileExtension( string aExtension )
		{
			UnregisterFileExtension( aExtension, false );
		}

		public static void UnregisterFileExtension( string aExtension, bool aAllUsers )
		{
			RegistryKey root;
			string extensionKeyName;
			string rootKeyName;
			if( false == aAllUsers )
			{
				root = Registry.CurrentUser;
				rootKeyName = @"Software\Classes\";
			}
			else
			{
				root = Registry.ClassesRoot;
				rootKeyName = string.Empty;
			}

			extensionKeyName = "." + aExtension.ToLower();
			var extensionKey = root.OpenSubKey( rootKeyName + extensionKeyName, false );
			if( extensionKey == null )
				return;

			string fileClassName = (string)extensionKey.GetValue( string.Empty, null );
			if( string.IsNullOrEmpty( fileClassName ) )
				return;

			// The class key is created if missing so DeleteSubKeyTree below does not throw on a
			// missing key.
			if( root.OpenSubKey( rootKeyName + fileClassName, true ) == null )
				root.CreateSubKey( rootKeyName + fileClassName );

			root.DeleteSubKeyTree( rootKeyName + fileClassName );
			root.DeleteSubKeyTree( rootKeyName + extensionKeyName );
		}

		/// <summary>
		/// Gets the registered command for the given extension/command pair.
		/// The string is split into a filename and an argument string; e.g.
		/// "C:\Program Files\Adobe\Acrobat 4.0\Reader\AcroRd32.exe" "%1" would be split into
		/// C:\Program Files\Adobe\Acrobat 4.0\Reader\AcroRd32.exe and "%1"
		/// The %1 - %9 params in the argument string are replaced with the given args.
		/// An argument whose %n param is not contained is appended in quotes.
		/// </summary>
		public static string GetRegisteredCommand( string aExtension, string aCommand, ref string aFullFileName, ref string aArgumentString, params string[] aArgs )
		{
			return GetRegisteredCommand( aExtension, aCommand, false, ref aFullFileName, ref aArgumentString, aArgs );
		}

		/// <summary>
		/// Gets the registered command for the given extension/command pair.
		/// If nothing is registered for the current user, the registration for all users is used.
		/// The string is split into a filename and an argument string; e.g.
		/// "C:\Program Files\Adobe\Acrobat 4.0\Reader\AcroRd32.exe" "%1" would be split into
		/// C:\Program Files\Adobe\Acrobat 4.0\Reader\AcroRd32.exe and "%1"
		/// The %1 - %9 params in the argument string are replaced with the given args.
		/// An argument whose %n param is not contained is appended in quotes.
		/// </summary>
		public static string GetRegisteredCommand( string aExtension, string aCommand, bool aAllUsers, ref string aFullFileName, ref string aArgumentString, params string[] aArgs )
		{
			string result = null;
			// Both outputs are reset first, so they stay null when no command is found.
			aFullFileName = null;
			aArgumentString = null;

			int idx = -1;
			var extensionKeyName = "." + aExtension.ToLower();

			RegistryKey root;
			RegistryKey subkey;
			string rootKeyName;
			if( true == aAllUsers )
			{
				root = Registry.ClassesRoot;
				rootKeyName = "";
			}
			else
			{
				root = Registry.CurrentUser;
				rootKeyName = @"Software\Classes\";
			}

			// scan for file class name from extension key
			var classesKey = root.OpenSubKey( rootKeyName );

			if( classesKey != null )
			{
				subkey = classesKey.OpenSubKey( extensionKeyName );
				if( subkey != null )
				{
					string fileClassName = (string)subkey.GetValue( string.Empty, null );
					if( fileClassName != null )
					{
						subkey = classesKey.OpenSubKey( fileClassName );
						if( subkey != null )
						{
							subkey = subkey.OpenSubKey( "shell" );
							if( subkey != null )
							{
								subkey = subkey.OpenSubKey( aCommand );
								if( subkey != null )
								{
									subkey = subkey.OpenSubKey( "command" );
									if( subkey != null )
									{
										result = (string)subkey.GetValue( string.Empty );
									}
								}
							}
						}
					}
				}
			}

			// An empty per-user command falls back to the all-users lookup, which resets the
			// outputs again and does not recurse further.
			if( true == string.IsNullOrEmpty( result ) && false == aAllUsers )
			{
				return GetRegisteredCommand( aExtension, aCommand, true, ref aFullFileName, ref aArgumentString, aArgs );
			}

			if( result != null )
			{
				if( result.StartsWith( "\"" ) )
				{
					// The path lies between the first two quotes; idx += 2 skips the closing quote
					// and one space. E.g. "C:\a b\x.exe" "%1" gives C:\a b\x.exe with idx at "%1".
					// Without a closing quote no file name is set.
					idx = result.IndexOf( "\"", 1 );
					if( idx >= 0 )
					{
						aFullFileName = result.Substring( 1, idx - 1 );
						idx += 2;
					}
				}
				else
				{
					// An unquoted path ends at the first space; with no space the whole string is
					// the file name and idx stays -1, so no argument string is set.
					idx = result.IndexOf( " " );
					if( idx >= 0 )
					{
						aFullFileName = result.Substring( 0, idx );
						++idx;
					}
					else
					{
						aFullFileName = result;
					}
				}
			}

			// check if arguments present
			if( (aFullFileName != null) && (idx >= 0) && (idx < result.Length) )
			{
				aArgumentString = result.Substring( idx );

				// replace %1 - %9 params
				for( int i = 0; i < aArgs.Length; ++i )
				{
					string search = "%" + (i + 1);
					int pos = aArgumentString.IndexOf( search );
					if( pos >= 0 )
					{
						// Every occurrence is replaced, unquoted; e.g. "/p %1" with "a.pdf", "x"
						// gives /p a.pdf "x".
						aArgumentString = aArgumentString.Replace( search, aArgs[i] );
					}
					else
					{
						aArgumentString = aArgumentString + " \"" + aArgs[i] + "\"";
					}
				}
			}

			return result;
		}

		#endregion

		#region Utilies

		/// <summary>
		/// Gives -1 when the property cannot be read; the non-public flags and GetGetMethod(true)
		/// also reach a non-public getter.
		/// </summary>
		public static int ExtractHResult( Exception aException )
		{
			var result = -1;
			try
			{
				var propInfo = aException.GetType().GetProperty( "HResult",
					BindingFlags.Instance
					| BindingFlags.FlattenHierarchy
					| BindingFlags.NonPublic
					| BindingFlags.Public
					| BindingFlags.GetProperty );

				if( propInfo != null )
				{
					var getMethod = propInfo.GetGetMethod( true );
					result = (int)getMethod.Invoke( aException, null );
				}
			}
			catch
			{
			}
			return result;
		}

		#endregion
    }
}
