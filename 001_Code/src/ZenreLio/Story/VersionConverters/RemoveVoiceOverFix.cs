using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.VersionConversion;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.Story.VersionConverters
{
    /// <summary>
    /// This converts DialogFragment from version 5 to 6 by removing the owned VoiceOver model
    /// through RemoveOwnedModelConverter.
    /// </summary>
    [VersionConverter(typeof(DialogFragment))]
    public class RemoveVoiceOverFix : RemoveOwnedModelConverter
    {
        #region construction

        /// <summary>
        /// Constructor for a converter removing the owned "VoiceOver" model.
        /// </summary>
        public RemoveVoiceOverFix() : base("VoiceOver") { }

        #endregion construction

        #region interface implementation

        /// <summary>
        /// Returns the version this converter has to convert from, specific per
        /// aTypeInfo parameter.
        /// </summary>
        /// <param name="aTypeInfo">Type information to check.</param>
        /// <returns>Version this converter converts from.</returns>
        public override int GetFromVersion(TypeInfo aTypeInfo)
        {
            // The version is fixed regardless of aTypeInfo, so only data loaded at version 5 goes
            // through this removal.
            return 5;
        }

        /// <summary>
        /// Returns the version this converter has to convert to, specific per
        /// aTypeInfo parameter.
        /// </summary>
        /// <param name="aTypeInfo">Type information to check.</param>
        /// <returns>Version this converter converts to.</returns>
        public override int GetToVersion(TypeInfo aTypeInfo)
        {
            return 6;
        }

        #endregion interface implementation
    }
}
