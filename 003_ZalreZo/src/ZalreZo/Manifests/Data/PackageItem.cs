/*
 * Gives package items a shared base that keeps the owning package and its logger, with each
 * subclass filling itself from a QML element node, and adds a native module item that loads a
 * library through Kernel32. NativeModule.Read sets its flags from node attributes. LoadModule
 * loads the file, resolves the "Deinitialize" and "Initialize" exports as required and calls
 * Initialize. UnloadModule calls Deinitialize only if Initialize ran, then frees the library. The
 * module handle and function pointers are shared state, so Read must run before LoadModule, and
 * LoadModule before UnloadModule.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;

using ZalreZo.Manifests.Data;
using ZalreZo.Qml;
using ZalreZo.StaticUtils;
using ZalreZo.Win32;

namespace ZalreZo.Manifests.Data
{
	public abstract class PackageItem
	{
		private readonly Package mPackage;

		protected PackageItem( Package aPackage )
		{
			mPackage = aPackage;
		}

		public Package Package
		{
			get { return mPackage; }
		}

		public ILogger Logger
		{
			get { return mPackage.Logger; }
		}

		public abstract void Read( QmlElementNode aNode );

	}
}

namespace ZalreZo.Manifests.Data
{
	public class NativeModule : PackageItem
	{
		public IntPtr mModuleHandle;
		public IntPtr mInitialzeFunctionPtr;
		public IntPtr mDeinitialzeFunctionPtr;
		public bool mInitialized;

		public bool Load { get; set; }
		public bool Initialize { get; set; }
		public bool Deinitialize { get; set; }
		public bool Mandatory { get; set; }
		public bool Unload { get; set; }
		public string Name { get; set; }
		public string FullName { get { return FileUtils.MakeFullFilename( Name, Package.Manifest.BasePath ); } }

		public NativeModule( Package aPackage )
			: base( aPackage )
		{
			mModuleHandle = IntPtr.Zero;
		}

		public override void Read( QmlElementNode aNode )
		{
			Name = aNode.Attributes[ "Name" ];
			Load = aNode.Attributes[ "Load", true ];
			Unload = aNode.Attributes[ "Unload", true ];
			Initialize = aNode.Attributes[ "Initialize", false ];
			// Deinitialize and Mandatory default to the value read for Initialize, so a node with
			// only Initialize="true" also gets both set to true.
			Deinitialize = aNode.Attributes[ "Deinitialize", Initialize ];
			Mandatory = aNode.Attributes[ "Mandatory", Initialize ];
		}

		public bool LoadModule()
		{
			// With Load false nothing is loaded and success is reported; the handle stays zero, so
			// UnloadModule later does nothing.
			if( false == Load )
			{
				return true;
			}

			if( File.Exists( FullName ) )
			{
				Logger.Trace( "  Loading Module: {0}, Version: {1}", FullName, FileUtils.GetVersionString( FullName ) );
				mModuleHandle = Kernel32.LoadLibrary( FullName );
				bool lSuccess = mModuleHandle != IntPtr.Zero;
				if( true == lSuccess )
				{
					// Deinitialize is resolved before Initialize runs, so a missing Deinitialize
					// export fails the load without calling Initialize, while the library stays
					// loaded with its handle set.
					if( true == Deinitialize )
					{
						mDeinitialzeFunctionPtr = Kernel32.GetProcAddress( mModuleHandle, "Deinitialize" );
						if( mDeinitialzeFunctionPtr == IntPtr.Zero )
							return false;
					}
					if( true == Initialize )
					{
						mInitialzeFunctionPtr = Kernel32.GetProcAddress( mModuleHandle, "Initialize" );
						if( mInitialzeFunctionPtr == IntPtr.Zero )
							return false;
						Logger.Trace( "    Calling 'Initialize' @{0:X}", mInitialzeFunctionPtr.ToInt64() );
						var lFunc = (Kernel32.CallParameterLessMethod)Marshal.GetDelegateForFunctionPointer( mInitialzeFunctionPtr, typeof( Kernel32.CallParameterLessMethod ) );
						lFunc.Invoke();
						mInitialized = true;
					}
					return true;
				}
			}
			// Reached when the file does not exist or LoadLibrary returned a zero handle.
			return false;
		}

		public bool UnloadModule()
		{
			if( mModuleHandle != IntPtr.Zero )
			{
				// mInitialized is set only after Initialize returned, so Deinitialize is skipped
				// for a module whose Initialize never ran.
				if( Deinitialize && mInitialized && mDeinitialzeFunctionPtr != IntPtr.Zero )
				{
					var lFunc = (Kernel32.CallParameterLessMethod)Marshal.GetDelegateForFunctionPointer( mDeinitialzeFunctionPtr, typeof	( Kernel32.CallParameterLessMethod ) );
					Logger.Trace( "  Calling Deinitialize of '{1} @ {0:X}", mDeinitialzeFunctionPtr.ToInt64(), Name );
					lFunc.Invoke();
				}

				if( Unload )
				{
					Logger.Trace( "  Calling FreeLibrary on module '{0}' BaseAddress: {1:X}", Name, mModuleHandle.ToInt64() );
					bool lSuccess = Kernel32.FreeLibrary( mModuleHandle );
					// The handle is cleared even when FreeLibrary fails, so a repeated call does
					// nothing.
					mModuleHandle = IntPtr.Zero;
					if( false == lSuccess )
					{
						var error = new Win32Exception();
						Logger.Warning( "  Failed to free library. ErrCode: {0} ({1})", error.NativeErrorCode, error.Message );
					}
				}
			}
			// Returns true in every case; a failed FreeLibrary is only logged as a warning.
			return true;
		}
	}
}
