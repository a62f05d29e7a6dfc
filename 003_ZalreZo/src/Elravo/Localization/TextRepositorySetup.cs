using System;
using System.Collections.Generic;

using ZalreZo.Manifests;
using ZalreZo.StaticUtils;
using ZalreZo.Data;
using ZalreZo.Localization;

namespace Elravo.Localization
{
    /// <summary>
    /// Holds the text repository setup. Since it's <see cref="Serializable"/> this setup can be saved
    /// to / loaded from a file
    /// </summary>
    [ Serializable ]
    public class TextRepositorySetup : ICloneable
    {
        /// <summary>
        /// Returns the default language of the repository
        /// </summary>
        public LanguageInfo DefaultLanguage{ get; private set; }

        /// <summary>
        /// Both are keyed by LCID. mLanguageFallbacks maps a language's LCID to the LanguageInfo of
        /// its fallback.
        /// </summary>
        Dictionary< int, LanguageInfo > mLanguages;
        Dictionary< int, LanguageInfo > mLanguageFallbacks;

        /// <summary>
        /// Sets or gets the available languages.
        /// </summary>
        public Dictionary< int, LanguageInfo > Languages
        {
            get { return mLanguages; }
            set { mLanguages = value; }
        }
        public Dictionary< int, LanguageInfo > LanguageFallbacks
        {
            get { return mLanguageFallbacks; }
            set { mLanguageFallbacks = value; }
        }

        /// <summary>
        /// Defines if the language codes shall be appended to text requests from text database.
        /// </summary>
        [ NonSerialized ]
        bool mShowLanguageCodes;

        /// <summary>
        /// Defines if the language codes shall be appended to text request results / how they shall be used
        /// </summary>
        public bool ShowLanguageCodes
        {
            get { return mShowLanguageCodes; }
            set { mShowLanguageCodes = value; }
        }

        /// <summary>
        /// Determines if language codes will only be used if a fallback language is chosen.
        /// </summary>
        [ NonSerialized ]
        bool mShowLanguageCodeOnlyOnFallback;

        /// <summary>
        /// See <see cref="mShowLanguageCodeOnlyOnFallback"/> for more details.
        /// </summary>
        public bool ShowLanguageCodeOnlyOnFallback
        {
            get { return mShowLanguageCodeOnlyOnFallback; }
            set { mShowLanguageCodeOnlyOnFallback = value; }
        }

        /// <summary>
        /// Defines if content that is unused should be marked, so developers can spot unused content.
        /// </summary>
        [ NonSerialized ]
        bool mMarkUnused;

        /// <summary>
        /// Marks text that is unsed.
        /// </summary>
        /// <remarks>
        /// This is useful if you wish to see which strings in your gui are used, and which are not. Just as
        /// a check that you didn't forget something. This <em>should not</em> be shown in release builds!
        /// </remarks>
        public bool MarkUnused
        {
            get { return mMarkUnused; }
            set { mMarkUnused = value; }
        }

        //============================================================================
        /// <summary>
        /// Creates a new default text repository setup
        /// </summary>
        public TextRepositorySetup()
        {
            // The instance was built by this constructor, so the languages are empty until
            // AddLanguage is called.
            mLanguageFallbacks = new Dictionary< int, LanguageInfo >();
            mLanguages = new Dictionary< int, LanguageInfo >();

            // Deserialization does not run this constructor. The [NonSerialized] flags then come
            // back false, ShowLanguageCodeOnlyOnFallback included.
            ShowLanguageCodes = false;
            ShowLanguageCodeOnlyOnFallback = true;
            MarkUnused = false;
        }

        //============================================================================
        public void Clear()
        {
            mLanguageFallbacks.Clear();
            mLanguages.Clear();
        }

        //============================================================================
        /// <summary>
        /// Adds a language to the setup
        /// </summary>
        public void AddLanguage( System.Globalization.CultureInfo aCulture, bool aIsFull, bool aIsCommunityLocalized = false )
        {
            // Dictionary.Add throws ArgumentException when a language with the same LCID is
            // already there.
            mLanguages.Add( aCulture.LCID, new LanguageInfo( aCulture, aIsFull, aIsCommunityLocalized ) );
        }

        //============================================================================
        /// <summary>
        /// Returns a list of all known culture elements
        /// </summary>
        public List< LanguageInfo > GetLanguageCultures()
        {
            // A new list each call, so changing it does not change the setup. The order follows
            // the dictionary.
            return new List< LanguageInfo >( mLanguages.Values );
        }

        //============================================================================
        /// <summary>
        /// Defines the fallback language of language.
        /// </summary>
        public void SetLanguageFallback( System.Globalization.CultureInfo aLanguage, System.Globalization.CultureInfo aFallbackLanguage )
        {
            // Both languages must already be added; otherwise the indexer throws
            // KeyNotFoundException.
            var lLanguage = mLanguages[ aLanguage.LCID ];
            var lFallback = mLanguages[ aFallbackLanguage.LCID ];
            // A second call for the same language replaces its fallback.
            mLanguageFallbacks[ lLanguage.LanguageId ] = lFallback;
        }

        //============================================================================
        public LanguageInfo GetLanguageFallback( LanguageInfo aLanguageInfo )
        {
            LanguageInfo lResult;
            // Returns null when no fallback is set. It does not fall back to DefaultLanguage.
            if( mLanguageFallbacks.TryGetValue( aLanguageInfo.LanguageId, out lResult ) )
            {
                return lResult;
            }
            return null;
        }

        //============================================================================
        public LanguageInfo FindLanguage( string aLanguageString )
        {
            // CreateSpecificCulture turns a neutral name into a specific one, e.g. "de" into
            // "de-DE", and throws for unknown names.
            return FindLanguage( System.Globalization.CultureInfo.CreateSpecificCulture( aLanguageString ) );
        }

        //============================================================================
        public LanguageInfo FindLanguage( System.Globalization.CultureInfo aCulture )
        {
            // First pass matches the specific culture exactly, so "de-AT" finds a language defined
            // as de-AT.
            foreach( var nominatedLanguage in this.mLanguages.Values )
            {
                if( nominatedLanguage.SpecificCulture.Name == aCulture.Name )
                {
                    return nominatedLanguage;
                }
            }

            // Second pass matches on the part before the first '-', so "de-CH" falls back to a
            // language whose neutral culture is "de". A name without '-' is used whole.
            var lLang = aCulture.Name;
            var lIdx  = lLang.IndexOf("-");
            if( 0 < lIdx )
                lLang = lLang.Substring( 0, lIdx );

            foreach( var nominatedLanguage in this.mLanguages.Values )
            {
                if( nominatedLanguage.Culture.Name == lLang )
                {
                    return nominatedLanguage;
                }
            }
            return null;
        }

        //============================================================================

        /// <summary>
        /// Use a fallback solution instead of directly returning null.
        /// </summary>
        public LanguageInfo FindLanguageOrDefault( System.Globalization.CultureInfo aCulture )
        {
            LanguageInfo info = this.FindLanguage( aCulture );
            // Returns null only when no language matches and no default has been set.
            return info == null ? this.DefaultLanguage : info;
        }

        //============================================================================
        public void SetDefaultCulture( System.Globalization.CultureInfo aLang )
        {
            // The culture must already be added. Otherwise this throws, and DefaultLanguage is
            // left null.
            this.DefaultLanguage = this.FindLanguage( aLang );
            if( this.DefaultLanguage == null )
            {
                throw new Exception( "Can't find default language: " + aLang.Name );
            }
        }

        //============================================================================
        /// <summary>
        /// Creates a copy of this setup
        /// </summary>
        public object Clone()
        {
            // The new setup starts from the constructor values, so the [NonSerialized] display
            // flags are not copied.
            TextRepositorySetup lClone = new TextRepositorySetup();

            // deep clone it
            foreach (int lLanguageKey in this.mLanguages.Keys)
            {
                // Each LanguageInfo is copied, so the clone's languages are separate objects.
                lClone.mLanguages[lLanguageKey] = new LanguageInfo(this.mLanguages[lLanguageKey]);
            }

            foreach (int lFallbackKey in this.mLanguageFallbacks.Keys)
            {
                lClone.mLanguageFallbacks[lFallbackKey] = this.mLanguageFallbacks[lFallbackKey];
            }

            // set default language
            lClone.DefaultLanguage = this.DefaultLanguage;

            return lClone;
        }
    }
}
