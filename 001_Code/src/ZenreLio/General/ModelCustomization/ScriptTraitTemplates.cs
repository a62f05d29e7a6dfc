/*
 * Three sealed script trait template variants (short, medium and large) follow one pattern: each
 * derives from ScriptTraitTemplate, carries its own ClassId, and reports its schema and type
 * metadata from private static fields. Because each variant keeps its own statics, the schema and
 * TypeInfo are resolved per concrete class rather than taken from the base.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Process;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Utils;
using Elravo.ModelFramework.VersionConversion;
using ZenreLio.General.ModelCustomization.Tools;
using Elravo.NotificationCenter;
using Elravo.Process.Common;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.General.ModelCustomization
{
    [ClassId(158)]
    public sealed class ShortScriptTraitTemplate : ScriptTraitTemplate
    {
        /// <summary>
        /// Returns a class-wide static field, so every ShortScriptTraitTemplate instance reports
        /// the same schema object.
        /// </summary>
        [TransientModelProperty]
        public override IClassSchema ClassSchema { get { return sClassSchema; } }

        [TransientModelProperty]
        public override TypeInfo TypeInfo { get { return sTypeInfo; } }

        [TransientModelProperty]
        public static TypeInfo StaticTypeInfo { get { return sTypeInfo; } }

        #region fields
        private static IClassSchema sClassSchema = null;
        /// <summary>
        /// Looked up once when the class is initialized and returned by both TypeInfo and
        /// StaticTypeInfo, so callers without an instance get the same object.
        /// </summary>
        private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(ShortScriptTraitTemplate));
        #endregion
    }

    [ClassId(159)]
    public sealed class MediumScriptTraitTemplate : ScriptTraitTemplate
    {
        [TransientModelProperty]
        public override IClassSchema ClassSchema { get { return sClassSchema; } }

        [TransientModelProperty]
        public override TypeInfo TypeInfo { get { return sTypeInfo; } }

        [TransientModelProperty]
        public static TypeInfo StaticTypeInfo { get { return sTypeInfo; } }

        #region fields
        private static IClassSchema sClassSchema = null;
        /// <summary>
        /// Keyed by typeof(MediumScriptTraitTemplate); a new variant copied from this block needs
        /// its own typeof here, or it would report another class's TypeInfo.
        /// </summary>
        private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(MediumScriptTraitTemplate));
        #endregion
    }

    [ClassId(160)]
    public sealed class LargeScriptTraitTemplate : ScriptTraitTemplate
    {
        [TransientModelProperty]
        public override IClassSchema ClassSchema { get { return sClassSchema; } }

        [TransientModelProperty]
        public override TypeInfo TypeInfo { get { return sTypeInfo; } }

        [TransientModelProperty]
        public static TypeInfo StaticTypeInfo { get { return sTypeInfo; } }

        #region fields
        private static IClassSchema sClassSchema = null;
        /// <summary>
        /// Same per-class lookup for the large variant, again keyed by its own type.
        /// </summary>
        private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(LargeScriptTraitTemplate));
        #endregion
    }
}
