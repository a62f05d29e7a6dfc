/*
 * Declares a sealed user folder model with class id 73 and version 2 that implements INotesFolder,
 * has a "Ufo" optional technical name and is exposed to the API as "DocumentsUserFolder". Its
 * schema and type information come from static fields that all instances share.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.Notes
{
    /// <summary>
    /// UFOs for everything scratchpad-related.
    /// </summary>
    [ClassId(73)]
    [StaticUtils.Version(2)]
    [HasOptTechnicalName("Ufo")]
    [ApiExposedProperty("DocumentsUserFolder", true)]
    public sealed class NotesUserFolder : UserFolder, INotesFolder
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
        /// Resolved once, during type initialization; TypeInfo and StaticTypeInfo both return this
        /// same object.
        /// </summary>
        private static readonly StaticUtils.TypeInfo sTypeInfo = StaticUtils.TypeInfoManager.GetTypeInfo(typeof(NotesUserFolder));

        #endregion

    }

}
