/*
 * Stores every string written to this trace listener as one entry in an in-memory list exposed
 * through Entries. Write and WriteLine add entries the same way.
 */
using System.Collections;
using System.Diagnostics;


namespace ZalreZo.TraceSource
{
	public class UserConsoleTraceListener
		: TraceListener
	{
		private readonly IList mList = new ArrayList();

		public UserConsoleTraceListener()
			: this("UserConsoleTraceListener")
		{
		}

		public UserConsoleTraceListener(string aName)
			: base(aName)
		{
		}

		public IList Entries
		{
			get
			{
				return mList;
			}
		}

		/// <summary>
		/// Lets configuration set a "listType" attribute on this listener.
		/// </summary>
		protected override string[] GetSupportedAttributes()
		{
			return new[] {"listType"};
		}

		public override void Write(string aMessage)
		{
			Entries.Add(aMessage);
		}

		public override void WriteLine(string aMessage)
		{
			Entries.Add(aMessage);
		}
	}
}
