using System.Globalization;
using System.Linq;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Utils;

namespace ZenreLio.General.ModelCustomization.Tools
{
    /// <summary>
    /// Describes one violation. It holds text identifiers rather than texts, so messages are
    /// resolved at read time either in the current culture or in English.
    /// </summary>
    public class TraitValidationResult
    {
        #region Constants
        private const string PropertyLIdPrefix = "Elravo.ModelsEx.TraitValues.Properties.";

        /// <summary>
        /// The culture used for every Unlocalized* property.
        /// </summary>
        private static readonly CultureInfo sEnglishCultureInfo = CultureInfo.GetCultureInfo("en");
        #endregion

        #region Properties
        public string PropertyName { get; private set; }

        /// <summary>
        /// Several validators pass string.Empty here.
        /// </summary>
        public string ViolatedPropertyName { get; private set; }

        public string MessageLId { get; private set; }

        public string ContextMessageLId { get; private set; }

        public string[] ContextMessageElements { get; private set; }

        public bool IsFatal { get; private set; }

        public ITraitValidator Validator { get; private set; }
        #endregion

        #region Constructors
        public TraitValidationResult(string aPropertyName, string aViolatedPropertyName, string aMessageLId, bool aIsFatal, string aContextMessageLId, string[] aContextMessageElements, ITraitValidator aValidator)
        {
            PropertyName = aPropertyName;

            ViolatedPropertyName = aViolatedPropertyName;

            MessageLId = aMessageLId;

            IsFatal = aIsFatal;

            ContextMessageLId = aContextMessageLId;

            ContextMessageElements = aContextMessageElements;

            Validator = aValidator;
        }
        #endregion

        #region Localized and un-localized text properties
        public string PropertyNameLId
        {
            get
            {
                // For example, PropertyName "MaxLength" gives
                // "Elravo.ModelsEx.TraitValues.Properties.MaxLength.Caption". An empty name gives
                // "Elravo.ModelsEx.TraitValues.Properties..Caption".
                return PropertyLIdPrefix + PropertyName + ".Caption";
            }
        }

        public string ViolatedPropertyNameLId
        {
            get
            {
                return PropertyLIdPrefix + ViolatedPropertyName + ".Caption";
            }
        }

        /// <summary>
        /// The order is fixed: property name, then violated property name, then any context
        /// elements. The context message text depends on these positions.
        /// </summary>
        public string[] LocalizedMessageElements
        {
            get
            {
                string[] elements = new[] { LocalizedPropertyName, LocalizedViolatedPropertyName };

                // Null and empty context elements both leave only the two names.
                if (ContextMessageElements != null
                    && ContextMessageElements.Length > 0)
                {
                    elements = elements.Concat(ContextMessageElements).ToArray();
                }

                return elements;
            }
        }

        /// <summary>
        /// Must keep the same order as LocalizedMessageElements so that both message forms fill the
        /// same positions.
        /// </summary>
        public string[] UnlocalizedMessageElements
        {
            get
            {
                string[] elements = new[] { UnlocalizedPropertyName, UnlocalizedViolatedPropertyName };

                if (ContextMessageElements != null
                    && ContextMessageElements.Length > 0)
                {
                    elements = elements.Concat(ContextMessageElements).ToArray();
                }

                return elements;
            }
        }

        public string LocalizedPropertyName
        {
            get
            {
                return RootModel.Instance.TextRepository.LocalizeString(PropertyNameLId);
            }
        }

        public string UnlocalizedPropertyName
        {
            get
            {
                return RootModel.Instance.TextRepository.LocalizeString(PropertyNameLId, sEnglishCultureInfo);
            }
        }

        public string LocalizedViolatedPropertyName
        {
            get
            {
                return RootModel.Instance.TextRepository.LocalizeString(ViolatedPropertyNameLId);
            }
        }

        public string UnlocalizedViolatedPropertyName
        {
            get
            {
                return RootModel.Instance.TextRepository.LocalizeString(ViolatedPropertyNameLId, sEnglishCultureInfo);
            }
        }

        public string LocalizedMessage
        {
            get
            {
                // The plain message receives only the two names, never the context elements.
                return RootModel.Instance.TextRepository.LocalizeString(MessageLId, LocalizedPropertyName, LocalizedViolatedPropertyName);
            }
        }

        public string UnlocalizedMessage
        {
            get
            {
                return RootModel.Instance.TextRepository.LocalizeString(MessageLId, sEnglishCultureInfo, UnlocalizedPropertyName, UnlocalizedViolatedPropertyName);
            }
        }

        public string LocalizedContextMessage
        {
            get
            {
                // Without a context message identifier, the plain message is used instead.
                if (string.IsNullOrEmpty(ContextMessageLId))
                {
                    return LocalizedMessage;
                }

                return RootModel.Instance.TextRepository.LocalizeString(ContextMessageLId, LocalizedMessageElements);
            }
        }

        public string UnlocalizedContextMessage
        {
            get
            {
                // Without a context message identifier, the plain English message is used instead.
                if (string.IsNullOrEmpty(ContextMessageLId))
                {
                    return UnlocalizedMessage;
                }

                return RootModel.Instance.TextRepository.LocalizeString(ContextMessageLId, sEnglishCultureInfo, UnlocalizedMessageElements);
            }
        }
        #endregion
    }
}
