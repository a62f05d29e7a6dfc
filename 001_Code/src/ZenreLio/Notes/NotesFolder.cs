/*
 * Declares a sealed system folder model with class id 72 and version 2 that implements
 * INotesFolder and is exposed to the API under cTechnicalName. Every instance is built with the
 * same fixed id and system name, and its schema and type information live in static fields.
 */
using System;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.IDs;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.Notes
{
    [ClassId(72)]
    [StaticUtils.Version(2)]
    [ApiExposedProperty(cTechnicalName, true)]
    public sealed class NotesFolder : SystemFolder, INotesFolder
    {
        /// <summary>
        /// The ApiExposedProperty attribute on the class refers to this constant, so changing it
        /// changes the exposed name.
        /// </summary>
        public const string cTechnicalName = "Documents";

        #region Constructors

        public NotesFolder()
            : base(sId, NotesFolderSystemName)
        { }


        #endregion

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

        /// <summary>
        /// Built from a constant Guid and handed to every instance by the constructor.
        /// </summary>
        public static readonly ulong sId = InstanceIdManager.CreateFixedId(new Guid("{20012F55-BB03-4D62-8CC5-29772AF3700A}"));
        public static readonly string NotesFolderSystemName = "ELRAVO_notesFolder";

        private static IClassSchema sClassSchema = null;
        private static readonly StaticUtils.TypeInfo sTypeInfo = StaticUtils.TypeInfoManager.GetTypeInfo(typeof(NotesFolder));

        #endregion
    }

}
