/*
 * Upgrades saved location data across schema versions. LocationConverter works on raw version-8
 * Location records, and LocationImpovementsConverter.Convert works on property containers. Both
 * copy the background image settings into LocationBackgroundCacheEntry objects held in that
 * converter's Cache, keyed by location id, because the upgrade lists those properties for
 * deletion. Custodian passes then set new display-name and marker-style defaults on locations, and
 * outline, fill and pivot values on zones, paths and spots. They also add location settings to the
 * project settings folder, while FillAndOutlineConverter only moves Zone records from schema
 * version 5 to 6.
 */
namespace ZenreLio.General.VersionConverters
{
    using System;
    using System.Collections.Generic;
    using Elravo.ModelFramework;
    using Elravo.ModelFramework.Schema;
    using Elravo.ModelFramework.SchemaSerialization.Versioning;
    using Elravo.ModelFramework.Serialization;
    using Elravo.ModelFramework.VersionConversion;
    using ZenreLio.General.ProjectSettings;
    using ZenreLio.Tools;
    using ZenreLio.Worlds;
    using ZenreLio.Worlds.Tools;
    using Elravo.Tools.IDs;
    using Elravo.Tools.StaticUtils;
    using ZalreZo.StaticUtils;

    /// <summary>
    /// Moves ProjectSettingsFolder from version 2 to 3 for save files of any version. Only the
    /// custodian pass does work, so Convert and PostConvert throw if called.
    /// </summary>
    [VersionConverter(typeof(ProjectSettingsFolder))]
    public class ProjectSettingsFolderAddLocationSettingsFix : IVersionConverter
    {
        public int GetFromVersion(TypeInfo aTypeInfo) => 2;

        public int GetToVersion(TypeInfo aTypeInfo) => 3;

        public TypeInfo TargetType => null;

        public int MaxFromSaveFileVersion => int.MaxValue;

        public ConversionPasses PerformedPasses => ConversionPasses.Custodian;

        public ConverterContext.Contexts SerializationContexts => ConverterContext.Contexts.Persistence;

        public bool IsPersistencyRelevant => true;

        public bool ExactFosterlingTypeMatch => true;

        public bool ReadOnly => false;

        public void ClearCache()
        {
        }

        public List<IConverterLogEntryAction> Convert(BaseModel aModel, PropertyContainer aFromPropertyContainer, PropertyContainer aToPropertyContainer)
        {
            throw new NotSupportedException();
        }

        public List<IConverterLogEntryAction> PostConvert(BaseModel aModel)
        {
            throw new NotSupportedException();
        }

        public List<IConverterLogEntryAction> CustodianConvert(BaseModel aModel)
        {
            // The returned log list stays empty; the actual change is made on the folder by
            // ProjectSetup.AddProjectSettingsLocation.
            var converterActions = new List<IConverterLogEntryAction>();
            // The direct cast relies on the attribute binding this converter to
            // ProjectSettingsFolder; any other model would throw InvalidCastException.
            ProjectSetup.AddProjectSettingsLocation((ProjectSettingsFolder)aModel, true);
            return converterActions;
        }
    }

    /// <summary>
    /// Holds one location's background image settings, captured during the upgrade so they outlive
    /// the deleted properties. The asset is referenced either by a permanent Guid or by a numeric
    /// dependency id, and whichever setter ran last decides which one AssetId resolves.
    /// </summary>
    public class LocationBackgroundCacheEntry
    {
        private Guid mAssetDepGuid;
        private ulong mAssetDepId;
        private ulong mAssetId;
        private bool mIsGuidRef;

        public Guid AssetDepGuid
        {
            get => this.mAssetDepGuid;
            set
            {
                this.mAssetDepGuid = value;
                this.mIsGuidRef = true;
            }
        }

        public ulong AssetDepId
        {
            get => this.mAssetDepId;
            set
            {
                this.mAssetDepId = value;
                this.mIsGuidRef = false;
            }
        }

        public ulong AssetId
        {
            get
            {
                // Zero means the id is not resolved yet; once resolved, the id is returned with no
                // further lookup.
                if (this.mAssetId != 0)
                {
                    return this.mAssetId;
                }

                // A Guid reference is first mapped to a permanent numeric id, while a numeric
                // reference is used as is. Either way, the id names a ModelDependency in the
                // repository.
                var permId = this.mIsGuidRef ? InstanceIdManager.MapPermanentGuid(this.mAssetDepGuid) : this.mAssetDepId;
                var dep = ModelRepository.Instance.GetModel<ModelDependency>(permId);
                // If the dependency is missing or its current model is not valid, mAssetId stays
                // 0, and the next read repeats the lookup.
                if (dep != null && dep.IsCurrentModelValid)
                {
                    this.mAssetId = dep.CurrentModel.Id;
                }

                return this.mAssetId;
            }
        }

        public double Opacity { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public bool KeepAspect { get; set; }

        /// <summary>
        /// This is the viewport rectangle of the old background; LocationConverter uses (0, 0, 1,
        /// 1) when the record has none.
        /// </summary>
        public System.Windows.Rect ViewBox { get; set; }
    }

    /// <summary>
    /// Upgrades Location from version 8 to 9. The background image properties are captured into
    /// Cache and listed for deletion, and the custodian pass sets defaults for the new display-name
    /// and marker-style properties.
    /// </summary>
    [VersionConverter(typeof(Location))]
    public class LocationImpovementsConverter : DefaultVersionConverter
    {
        /// <summary>
        /// Captured entries are keyed by the location's id, and a later capture for the same id
        /// replaces the earlier one.
        /// </summary>
        private readonly Dictionary<ulong, LocationBackgroundCacheEntry> mCaches = new Dictionary<ulong, LocationBackgroundCacheEntry>();

        public LocationImpovementsConverter()
        {
            // Publishes this instance so that LocationConverter, which has no other reference to
            // it, can write into the same Cache. The most recently constructed instance is the one
            // used.
            Instance = this;

            // conversion
            this.Instructions.Add(new Instruction("ShowDisplayNameForImage", InstructionType.Pull));
            this.Instructions.Add(new Instruction("ShowDisplayNameForLink", InstructionType.Pull));
            this.Instructions.Add(new Instruction("ShowDisplayNameForSpot", InstructionType.Pull));
            this.Instructions.Add(new Instruction("ShowDisplayNameForZone", InstructionType.Pull));
            this.Instructions.Add(new Instruction("ShowDisplayNameForPath", InstructionType.Pull));
            this.Instructions.Add(new Instruction("SpotStyleKind", InstructionType.Pull));
            this.Instructions.Add(new Instruction("SpotStyleSize", InstructionType.Pull));
            this.Instructions.Add(new Instruction("LinkStyleKind", InstructionType.Pull));
            this.Instructions.Add(new Instruction("LinkStyleSize", InstructionType.Pull));

            // elimination
            this.Instructions.Add(new Instruction("KeepAspectRatio", InstructionType.Delete));
            this.Instructions.Add(new Instruction("BackgroundHeight", InstructionType.Delete));
            this.Instructions.Add(new Instruction("BackgroundWidth", InstructionType.Delete));
            this.Instructions.Add(new Instruction("BackgroundImageAsset", InstructionType.Delete));
            this.Instructions.Add(new Instruction("BackgroundViewport", InstructionType.Delete));
            this.Instructions.Add(new Instruction("BackgroundOpacity", InstructionType.Delete));
        }

        public Dictionary<ulong, LocationBackgroundCacheEntry> Cache => this.mCaches;

        public static LocationImpovementsConverter Instance { get; set; }

        /// <summary>
        /// The range 8 to 9 matches the schema version LocationConverter binds to and the
        /// descriptor version it returns.
        /// </summary>
        public override int GetFromVersion(TypeInfo aTypeInfo) => 8;

        public override int GetToVersion(TypeInfo aTypeInfo) => 9;

        public override TypeInfo TargetType => null;

        public override ConversionPasses PerformedPasses => base.PerformedPasses | ConversionPasses.Custodian;

        public override List<IConverterLogEntryAction> Convert(BaseModel aModel, PropertyContainer aFromPropertyContainer, PropertyContainer aToPropertyContainer)
        {
            List<ProxyConversionInfo> proxies;
            // The asset is read from the proxy info rather than from a property value. With no
            // proxy entry, or with several, nothing is captured for this location.
            if (aFromPropertyContainer.Proxy.TryGetProxyInfos(aModel, "BackgroundImageAsset", out proxies))
            {
                if (proxies.Count == 1)
                {
                    // we can still get the information
                    var assetDepGuid = (Guid)proxies[0].ProxyValue;
                    // These five values are unboxed directly, so each one must be present in
                    // Properties with exactly this type, or the cast throws.
                    var width = (double)aFromPropertyContainer.Properties["BackgroundWidth"].Value;
                    var height = (double)aFromPropertyContainer.Properties["BackgroundHeight"].Value;
                    var keepAspect = (bool)aFromPropertyContainer.Properties["KeepAspectRatio"].Value;
                    var opacity = (double)aFromPropertyContainer.Properties["BackgroundOpacity"].Value;
                    var viewport = (System.Windows.Rect)aFromPropertyContainer.Properties["BackgroundViewport"].Value;

                    // The proxies variable is reused and from here holds the Id proxies. Without
                    // exactly one of them, the values read above are dropped.
                    if (aFromPropertyContainer.Proxy.TryGetProxyInfos(aModel, "Id", out proxies))
                    {
                        if (proxies.Count == 1)
                        {
                            ulong id = (ulong)proxies[0].ProxyValue;
                            // Setting AssetDepGuid marks the entry as a Guid reference, so AssetId
                            // later maps it through InstanceIdManager.
                            this.mCaches[id] = new LocationBackgroundCacheEntry
                                {
                                    AssetDepGuid = assetDepGuid,
                                    Width = width,
                                    Height = height,
                                    KeepAspect = keepAspect,
                                    Opacity = opacity,
                                    ViewBox = viewport
                                };
                        }
                    }
                }
            }

            // The background values are read from aFromPropertyContainer before base.Convert
            // applies the instructions.
            return base.Convert(aModel, aFromPropertyContainer, aToPropertyContainer);
        }

        public override List<IConverterLogEntryAction> CustodianConvert(BaseModel aModel)
        {
            var loc = aModel as Location;
            if (loc != null)
            {
                // Image items hide their display names by default, while paths, zones, spots and
                // links show theirs; marker kinds and sizes defer to inherited settings.
                loc.ShowDisplayNameForImage = false;
                loc.ShowDisplayNameForPath = true;
                loc.ShowDisplayNameForZone = true;
                loc.ShowDisplayNameForSpot = true;
                loc.ShowDisplayNameForLink = true;
                loc.SpotStyleKind = SpotStyleKinds.Inherited;
                loc.SpotStyleSize = LocationMarkerSizes.Inherited;
                loc.LinkStyleKind = LinkStyleKinds.Inherited;
                loc.LinkStyleSize = LocationMarkerSizes.Inherited;
            }

            // The log entry is returned even when the model is not a Location and nothing was
            // changed.
            return new List<IConverterLogEntryAction> { new ConverterLogEntryAction("Changed added default settings for default style settings") };
        }

        public override void ClearCache()
        {
            // Clearing drops every captured background entry together with the base cache.
            base.ClearCache();
            this.Cache.Clear();
        }

        internal Dictionary<ulong, LocationBackgroundCacheEntry> mCache { get; set; }
    }

    /// <summary>
    /// Shared upgrade for Zone, Path and Spot from version 1 to 6, whose custodian pass sets
    /// outline, fill and transform pivot values on the converted items.
    /// </summary>
    [VersionConverter(typeof(Zone))]
    [VersionConverter(typeof(Path))]
    [VersionConverter(typeof(Spot))]
    public class AddNewZoneProperties : DefaultVersionConverter
    {
        /// <summary>
        /// Every supported type maps to 6, so the per-type checks serve only to reject other types
        /// with ArgumentException.
        /// </summary>
        private int GetToVersionEx(TypeInfo aTypeInfo)
        {
            if (aTypeInfo.DotNetType == typeof(Zone))
            {
                // Changing Zone -> ZoneOld: moved OutlineSize,OutlineColor,BackgroundColor to parent classes. 
                return 6;
            }

            if (aTypeInfo.DotNetType == typeof(Path))
            {
                // Changing Path -> PathOld: moved LineColor,LineStyle,ArrowStyle from PathOld -> LocationItem,IModelWithOutline
                return 6;
            }

            // moved OutlineSize,OutlineColor   LocationItem,IModelWithOutline -> MarkerPropertiesBase; +BackgroundColor from Marker -> MarkerPropertiesBase
            // +TransformPivotX,TransformPivotY,TransformRotation,TransformSkewX,TransformSkewY from LocationItem -> ICTransform
            // +ICTransform,ICBackgroundColor | LocationItem,IModelWithOutline
            if (aTypeInfo.DotNetType == typeof(Spot))
            {
                return 6;
            }

            throw new ArgumentException();
        }

        public override int GetFromVersion(TypeInfo aTypeInfo)
        {
            return 1;
        }

        public override int GetToVersion(TypeInfo aTypeInfo)
        {
            return GetToVersionEx(aTypeInfo);
        }

        public override TypeInfo TargetType => null;

        public override ConversionPasses PerformedPasses => base.PerformedPasses | ConversionPasses.Custodian;

        public override List<IConverterLogEntryAction> CustodianConvert(BaseModel aModel)
        {
            // Note: All loading custodians have already been called.
            //       All converted items already have their default values.

            var aOutline = aModel as ICOutline;
            // UpdateOutline runs before UpdateFill, so the outline copies the background colour
            // before its alpha is lowered to 0.4. The outline alpha is set to 1 either way.
            if (aOutline != null)
            {
                LocationImprovements.UpdateOutline(aOutline);
            }

            var aWorldsItem = aModel as IWorldsItem;
            if (aWorldsItem != null)
            {
                LocationImprovements.UpdateFill(aWorldsItem);
            }

            var aTransform = aModel as ICTransform;
            if (aTransform != null)
            {
                // SetupTransformPivot changes only shapes; other transforms keep their pivot.
                LocationImprovements.SetupTransformPivot(aTransform);
            }

            return new List<IConverterLogEntryAction> { new ConverterLogEntryAction("Converted Zone properties") };
        }
    }

    /// <summary>
    /// Bound to Zone schema version 5. The upgrade switches to the version 6 descriptor of the same
    /// class and leaves aProperties untouched.
    /// </summary>
    [VersionConverterBinding(typeof(Zone), 5, null)]
    public class FillAndOutlineConverter : VersionConverter
    {
        public FillAndOutlineConverter(ushort aClassId, byte aVersion)
            : base(aClassId, aVersion)
        {
        }

        public override ClassSchemaDescriptor Upgrade(ClassSchemaDescriptor aDescriptor, Dictionary<PropertySchemaDescriptor, object> aProperties)
        {
            return SchemaRegistry.Instance.GetClassDescriptor(aDescriptor.Id, (byte)6);
        }
    }

    /// <summary>
    /// Schema-level upgrade of Location from version 8 to 9. It captures background image settings
    /// from the raw property values, using property ids fixed at construction.
    /// </summary>
    [VersionConverterBinding(typeof(Location), 8, null)]
    public class LocationConverter : VersionConverter
    {
        private readonly uint mBackgroundImageOpacityPId;
        private readonly uint mBackgroundImageWidthPId;
        private readonly uint mBackgroundImageHeightPId;
        private readonly uint mKeepAspectRatioPId;
        private readonly uint mImageAssetPId;
        private readonly uint mViewportPId;
        private readonly uint mIdPId;

        public LocationConverter(ushort aClassId, byte aVersion)
            : base(aClassId, aVersion)
        {
            // Each id is built by SchemaManager.MakePropertyId from the pair given, and Upgrade
            // looks these ids up in the old descriptor's Properties. The Id property uses a
            // different first value from the background properties.
            this.mBackgroundImageOpacityPId = SchemaManager.MakePropertyId((ushort)43, 3);
            this.mBackgroundImageWidthPId = SchemaManager.MakePropertyId((ushort)43, 4);
            this.mBackgroundImageHeightPId = SchemaManager.MakePropertyId((ushort)43, 5);
            this.mKeepAspectRatioPId = SchemaManager.MakePropertyId((ushort)43, 6);
            this.mImageAssetPId = SchemaManager.MakePropertyId((ushort)43, 1);
            this.mViewportPId = SchemaManager.MakePropertyId((ushort)43, 2);
            this.mIdPId = SchemaManager.MakePropertyId((ushort)57, 1);
        }

        public override ClassSchemaDescriptor Upgrade(ClassSchemaDescriptor aDescriptor, Dictionary<PropertySchemaDescriptor, object> aProperties)
        {
            var newDescriptor = SchemaRegistry.Instance.GetClassDescriptor(aDescriptor.Id, (byte)9);

            PropertySchemaDescriptor pd;
            // Without an Id property there is no key for the cache, so nothing is captured and
            // only the new descriptor is returned.
            aDescriptor.Properties.TryGetValue(this.mIdPId, out pd);
            if (pd == null)
            {
                return newDescriptor;
            }

            // The unboxing casts here and below require the stored values to be exactly ulong,
            // double, bool and Rect.
            var id = (ulong)aProperties[pd];
            if (aDescriptor.Properties.TryGetValue(this.mImageAssetPId, out pd))
            {
                var cache = new LocationBackgroundCacheEntry();
                // Setting AssetDepId marks the entry as a numeric reference, so AssetId uses this
                // id directly in the repository lookup.
                cache.AssetDepId = (ulong)aProperties[pd];

                // defaults are important here, since we cannot access the actual asset anymore
                cache.Opacity = 1.0; /*default value*/
                if (aDescriptor.Properties.TryGetValue(this.mBackgroundImageOpacityPId, out pd))
                {
                    cache.Opacity = (double)aProperties[pd];
                }

                // A missing width or height falls back to 1024. For example, a record holding only
                // id, asset and opacity 0.5 yields opacity 0.5, size 1024×1024, KeepAspect false
                // and a unit ViewBox.
                cache.Width = 1024;
                if (aDescriptor.Properties.TryGetValue(this.mBackgroundImageWidthPId, out pd))
                {
                    cache.Width = (double)aProperties[pd];
                }

                cache.Height = 1024;
                if (aDescriptor.Properties.TryGetValue(this.mBackgroundImageHeightPId, out pd))
                {
                    cache.Height = (double)aProperties[pd];
                }

                cache.KeepAspect = false;
                if (aDescriptor.Properties.TryGetValue(this.mKeepAspectRatioPId, out pd))
                {
                    cache.KeepAspect = (bool)aProperties[pd];
                }

                cache.ViewBox = new System.Windows.Rect(0, 0, 1, 1);
                if (aDescriptor.Properties.TryGetValue(this.mViewportPId, out pd))
                {
                    cache.ViewBox = (System.Windows.Rect)aProperties[pd];
                }

                // This line needs a LocationImpovementsConverter to have been constructed, since
                // Instance is set only in its constructor; otherwise it throws
                // NullReferenceException. A location without the image asset property gets no
                // entry.
                LocationImpovementsConverter.Instance.Cache[id] = cache;
            }

            return newDescriptor;
        }
    }
}
