/*
 * Carries to event handlers the text category affected by a language change.
 */
using System;
using Elravo.Localization;

namespace ZalreZo.Localization
{
	public class LanguageChangedEventArgs : EventArgs
	{
		public LanguageChangedEventArgs( TextCategory aCategory )
		{
			Category = aCategory;
		}

		public TextCategory Category { get; private set; }
	}
}
