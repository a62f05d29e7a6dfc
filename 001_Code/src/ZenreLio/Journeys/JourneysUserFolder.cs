/*
 * Declares a sealed user-folder model type with class id 69 and version 2 that implements
 * IJourneysFolder and has a "Ufo" optional technical name. Its only members return schema and type
 * information held in static fields that all instances share.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.Journeys
{
    /// <summary>
    /// UFOs for everything journeys-related (like journeys, various graph components, ...).
    /// </summary>
    [ClassId(69)]
    [HasOptTechnicalName("Ufo")]
    [StaticUtils.Version(2)]
    public sealed class JourneysUserFolder : UserFolder, IJourneysFolder
    {
        #region Type Information

        [TransientModelProperty]
        public override IClassSchema ClassSchema
        {
            get { return sClassSchema; }
        }
        [TransientModelProperty]
        public override StaticUtils.TypeInfo TypeInfo
        {
            get { return sTypeInfo; }
        }
        [TransientModelProperty]
        public static StaticUtils.TypeInfo StaticTypeInfo { get { return sTypeInfo; } }

        private static IClassSchema sClassSchema = null;
        /// <summary>
        /// Resolved once, during type initialization, from typeof(JourneysUserFolder); TypeInfo and
        /// StaticTypeInfo both return this same object.
        /// </summary>
        private static readonly StaticUtils.TypeInfo sTypeInfo = StaticUtils.TypeInfoManager.GetTypeInfo(typeof(JourneysUserFolder));

        #endregion

    }
    
}
