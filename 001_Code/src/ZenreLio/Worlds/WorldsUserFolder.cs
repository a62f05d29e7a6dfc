/*
 * Declares the worlds user folder model type at version 4 with class id 86. Its schema and type
 * info come from static fields shared by every instance.
 */
using System;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.Worlds
{
    [HasOptTechnicalName("Ufo")]
    [Version(4)]
    [ApiExposedProperty("LocationsUserFolder", true)]
    [ClassId(86)]
    public sealed class WorldsUserFolder : UserFolder, IWorldsFolder
    {
        private static IClassSchema sClassSchema;
        /// <summary>
        /// Resolved once for the type. The instance TypeInfo and the static StaticTypeInfo return
        /// this same object.
        /// </summary>
        private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(WorldsUserFolder));

        [TransientModelProperty]
        public override IClassSchema ClassSchema => sClassSchema;

        [TransientModelProperty]
        public override TypeInfo TypeInfo => sTypeInfo;

        [TransientModelProperty]
        public static TypeInfo StaticTypeInfo => sTypeInfo;
    }
}
