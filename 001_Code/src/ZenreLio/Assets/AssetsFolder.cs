namespace ZenreLio.Assets
{
    using System;
    using Elravo.Tools.IDs;
    using Elravo.Tools.StaticUtils;
    using ModelFramework;
    using ModelFramework.Attributes;
    using ModelFramework.Localization;
    using ModelFramework.Schema;

    /// <summary>
    /// Represent a folder for assets.
    /// </summary>
    [ApiExposedProperty("Assets", true)]
    [ClassId(19)]
    [Version(2)]
    public sealed class AssetsFolder : SystemFolder, IAssetsFolder
    {
        public const string cTechnicalName = "Assets";

        #region Polymorphic accessors / metadata

        // ClassSchema is defined by ZenreLio.Assets.AssetsFolder
        [TransientModelProperty]
        public override IClassSchema ClassSchema
        {
            get
            {
                return sClassSchema;
            }
        }

        private static IClassSchema sClassSchema = null;

        [TransientModelProperty]
        public override TypeInfo TypeInfo
        {
            get
            {
                return sTypeInfo;
            }
        }

        [TransientModelProperty]
        public static TypeInfo StaticTypeInfo
        {
            get
            {
                return sTypeInfo;
            }
        }

        private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(AssetsFolder));

        #endregion

        #region Static instance global id

        /// <summary>
        /// Fixed global id for the one and only asset folder instance that preservesthat id over multiple app sessions.
        /// </summary>
        public static readonly ulong sId = InstanceIdManager.CreateFixedId(new Guid("{CE9D7438-9FDB-4911-9675-77492131C682}"));

        /// <summary>
        /// System name for the one and only asset folder instance.
        /// </summary>
        public static readonly string AssetsFolderSystemName = "ELRAVO_assetsFolder";
        #endregion

        /// <summary>
        /// Creates a new instance of assets folder with prederined global id and system name.
        /// </summary>
        public AssetsFolder()
            : base(sId, AssetsFolderSystemName)
        { }
    }

}
