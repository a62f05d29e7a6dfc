/*
 * Assert, Verify and Fail format a message with the caller's stack trace and log it as an
 * attention entry, while DoGracefully runs a call and logs any exception through Fail instead of
 * letting it propagate. Assert exists only in DEBUG builds, while Verify and Fail swallow errors
 * from their own formatting or logging. The ShowMessageBox check combines the -noAssertBox switch
 * with a unit-testing mode that is set through JustReportWhenUnitTesting or scoped by
 * JustReportingWhenUnitTesting.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Forms;
using System.Threading;
using ZalreZo.Data;
using ZalreZo.Manifests;
using ZalreZo.Win32;

namespace ZalreZo.StaticUtils
{
    public static class DebugUtils
    {
		#region UnitTesting

		private static bool sJustReportWhenUnitTesting = false;
		/// <summary>
		/// Recomputed only when JustReportWhenUnitTesting is assigned, so a later change to
		/// IsUnitTested is not picked up, and writing this public field directly bypasses that
		/// check.
		/// </summary>
		public static bool sJustReportDueToUnitTesting = false;

		public static void JustReportingWhenUnitTesting( Action aAction )
		{
			// Because the old mode is restored in finally, nested calls and actions that throw
			// leave the previous mode in place.
			var lastModus = JustReportWhenUnitTesting;
			JustReportWhenUnitTesting = true;
			try
			{
				aAction();
			}
			finally
			{
				JustReportWhenUnitTesting = lastModus;
			}
		}

		public static T JustReportingWhenUnitTesting<T>( Func<T> aFunc )
		{
			var lastModus = JustReportWhenUnitTesting;
			JustReportWhenUnitTesting = true;
			try
			{
				return aFunc();
			}
			finally
			{
				JustReportWhenUnitTesting = lastModus;
			}
		}

		public static bool JustReportWhenUnitTesting
		{
			get { return sJustReportWhenUnitTesting; }
			set
			{
				sJustReportWhenUnitTesting = value;
				// True only in reporting mode during a unit-test run, so setting true outside a
				// test run leaves this false.
				sJustReportDueToUnitTesting = (true == JustReportWhenUnitTesting) && (true == ApplicationManifest.Instance.IsUnitTested);
			}
		}

		public static bool JustReportDueToUnitTesting
		{
			get
			{
				return sJustReportDueToUnitTesting;
			}
		}
		#endregion

        /// <summary>
        /// Calls are compiled away, together with their argument expressions, unless DEBUG is
        /// defined where the call is made.
        /// </summary>
        [Conditional( "DEBUG" )]
        public static void Assert( bool aValue, string aMessage, params object[] aArgs )
        {
            if( false == aValue )
            {
				// Unlike Verify, nothing catches here, so braces in aMessage without matching
				// aArgs throw to the caller.
				var lMessage = string.Format( aMessage, aArgs );
				// StackTrace(1) skips this method's own frame, so the trace starts at the caller.
				var lStackTrace = string.Format( "---------------------------------------------------------------------\r\n" +
                                                 "Assertion failed: {0}\r\n" +
                                                 "Stack Trace:\r\n" +
                                                 "{1}" +
                                                 "---------------------------------------------------------------------\r\n", lMessage, new StackTrace( 1 ) );

				var lLog = ApplicationManifest.GetLogger();
				lLog.Attention( lStackTrace );
				if( true == ShowMessageBox )
				{
				}
            }
        }

        [Conditional( "DEBUG" )]
        public static void Assert( bool aValue )
        {
            if( false == aValue )
            {
                var lStackTrace = string.Format( "---------------------------------------------------------------------\r\n" +
                                                 "Assertion failed, please add detailed message!\r\n" +
                                                 "Stack Trace:\r\n" +
                                                 "{0}" +
                                                 "---------------------------------------------------------------------\r\n", new StackTrace( 1 ) );

				var lLog = ApplicationManifest.GetLogger();
				lLog.Attention( lStackTrace );
            }
			if( true == ShowMessageBox )
			{
			}
        }

        /// <summary>
        /// Returns aValue so it can guard a branch inline, for example if( !Verify( x != null, ...
        /// ) ) return;
        /// </summary>
        public static bool Verify( bool aValue, string aMessage, params object[] aArgs )
        {
			try
			{
				if( false == aValue )
				{
					var lMessage = string.Format( aMessage, aArgs );
					var lStackTrace = string.Format( "---------------------------------------------------------------------\r\n" +
													 "Verify failed: {0}\r\n" +
													 "Stack Trace:\r\n" +
													 "{1}" +
													 "---------------------------------------------------------------------\r\n", lMessage, new StackTrace( 1 ) );

					var lLog = ApplicationManifest.GetLogger();
					lLog.Attention( lStackTrace );
					if( true == ShowMessageBox )
					{
					}
				}
			}
			catch
			{
			}
			return aValue;
		}

		/// <summary>
		/// Returns aValue without formatting or logging anything, so aMessage and aArgs are not
		/// used.
		/// </summary>
		public static bool VerifyWithoutLogging( bool aValue, string aMessage, params object[] aArgs )
		{
			try
			{
				if( true == ShowMessageBox )
				{
				}
			}
			catch
			{ }
			return aValue;
		}

        public static bool Verify( bool aValue )
        {
			try
			{
				if( false == aValue )
				{
					var lStackTrace = string.Format( "---------------------------------------------------------------------\r\n" +
													 "Verify failed, please add detailed message!\r\n" +
													 "Stack Trace:\r\n" +
													 "{0}" +
													 "---------------------------------------------------------------------\r\n", new StackTrace( 1 ) );

					var lLog = ApplicationManifest.GetLogger();
					lLog.Attention( lStackTrace );
				}
				if( true == ShowMessageBox )
				{
				}
			}
			catch
			{
			}
			return aValue;
		}

		public static bool VerifyWithoutLogging( bool aValue )
		{
			try
			{
				if( true == ShowMessageBox )
				{
				}
			}
			catch
			{
			}
			return aValue;
		}

		public static void Fail( string aMessage, params object[] aArgs )
        {
			try
			{
				var lMessage = string.Format( aMessage, aArgs );
				var lStackTrace = string.Format( "---------------------------------------------------------------------\r\n" +
												 "Failed: {0}\r\n" +
												 "Stack Trace:\r\n" +
												 "{1}" +
												 "---------------------------------------------------------------------\r\n", lMessage, new StackTrace( 1 ) );

				var lLog = ApplicationManifest.GetLogger();
				lLog.Attention( lStackTrace );
				if( true == ShowMessageBox )
				{
				}
			}
			catch
			{
			}
        }

		/// <summary>
		/// new StackTrace() without a skip count includes this method's own frame alongside the
		/// exception dump.
		/// </summary>
		public static void Fail( Exception aException )
		{
			try
			{
				var lLogger = ApplicationManifest.GetLogger();
				lLogger.DumpException( aException, "Exception occurred:\r\n{0}\r\n\r\nException dump:", new StackTrace() );
				if( true == ShowMessageBox )
				{
				}
			}
			catch
			{ }
		}

		public static void Attention( Exception aException )
		{
			try
			{
				// Logs a developer dump labelled "Exception catched", and the exception is not
				// rethrown.
				var lMessage = ExceptionFormatterRegistry.BuildDevDump( aException, "Exception catched" );
				var lLogger = ApplicationManifest.GetLogger();
				lLogger.Attention( lMessage );
				if( true == ShowMessageBox )
				{
				}
			}
			catch
			{
			}
		}

		public static bool DoGracefully( Action aAction )
		{
			try
			{
				aAction();
				return true;
			}
			catch( Exception ex )
			{
				Fail( ex );
				return false;
			}
		}

		public static bool DoGracefully( Action aAction, Action<Exception> aCatchAction )
		{
			try
			{
				aAction();
				return true;
			}
			catch( Exception ex )
			{
				Fail( ex );
				// The catch action also runs through DoGracefully, so an exception it throws is
				// logged rather than escaping this catch block.
				DoGracefully( () => aCatchAction( ex ) );
				return false;
			}
		}

		public static T DoGracefully<T>( Func<T> aFunc )
		{
			try
			{
				return aFunc();
			}
			catch( Exception ex )
			{
				Fail( ex );
				// default(T) is null or zero, so callers cannot tell a failure from a function
				// that legitimately returned that value.
				return default(T);
			}
		}

		public static T DoGracefully<T>( Func<T> aFunc, Action<Exception> aCatchAction )
		{
			try
			{
				return aFunc();
			}
			catch( Exception ex )
			{
				Fail( ex );
				DoGracefully( () => aCatchAction( ex ) );
				return default(T);
			}
		}

		public static bool InFinalizerThread()
		{
			string lThreadName = Thread.CurrentThread.Name;
			// Only a thread whose name starts with GC Finalizer counts, and an unnamed thread
			// gives false.
			return lThreadName != null && lThreadName.StartsWith( "GC Finalizer" );
		}

		static bool sShowMessageBox;
		static bool sHasShowMessageBox;

		static bool ShowMessageBox
		{
			get
			{
				if( false == sHasShowMessageBox )
				{
					// The command line is read once on first access and cached in sShowMessageBox,
					// with sHasShowMessageBox marking that the read is done.
					sShowMessageBox = !CommandLineParams.HasSwitch( "-noAssertBox" );
					sHasShowMessageBox = true;
				}
				// The unit-test flag is checked on every access, so toggling it takes effect even
				// after the switch is cached.
				return sShowMessageBox && false == JustReportDueToUnitTesting;
			}
		}
    }
}
