/*
 * Holds the state of one model element as plain backing fields, each behind a property whose
 * setter passes the property name, the current value, the new value and a field-writing lambda to
 * the shared custodian's SettingValue, so a field changes only when that lambda runs. DisplayName
 * has no field at all; it is read from and written to the localization helper under its own key.
 * Children is the one setter that skips the custodian, writing its field directly and raising the
 * notification itself. The constructor creates both owned lists, and Dispose releases attachments,
 * preview image and feature storage before handing over to the base class. The schema and
 * type-info properties are transient and return static objects shared by every instance.
 */
namespace ZenreLio.Worlds
{
    /// <summary>
    /// The class is sealed, so none of its overrides can be overridden again. Any member of the
    /// long interface list that is not written out below must be inherited from DiagramItem, so
    /// changing the base class can break that list.
    /// </summary>
    [Elravo.ModelFramework.Schema.ClassId(81), Elravo.Tools.StaticUtils.Version(9), Elravo.ModelFramework.Attributes.HasOptTechnicalName("Loc")]
    public sealed class Location : Elravo.ModelFramework.DiagramItem, ZenreLio.Worlds.ILocation, ZenreLio.General.IModelWithAttachments, ZenreLio.General.ICAttachments, ZenreLio.General.ModelCustomization.IModelWithFeatureStorage, Elravo.ModelFramework.IPropertyChangedNotifier, ZenreLio.General.ModelCustomization.ICFeatureStorage, Elravo.ModelFramework.IModelWithPreviewImage, Elravo.ModelFramework.IModelWithPreviewImageViewBox, Elravo.ModelFramework.ICPreviewImageViewBox, Elravo.ModelFramework.ICPreviewImage, ZenreLio.Worlds.ICLocation, ZenreLio.Worlds.IWorldItemContainer, Elravo.ModelFramework.IModelWithDisplayName, Elravo.ModelFramework.ICDisplayName, Elravo.ModelFramework.IModelWithOptTechnicalName, Elravo.ModelFramework.ICOptTechnicalName, Elravo.ModelFramework.IHierarchicalModel, Elravo.ModelFramework.IModelWithChildren, Elravo.ModelFramework.ICChildren, Elravo.ModelFramework.IDiagramItem, Elravo.ModelFramework.IModelWithBackgroundColor, Elravo.ModelFramework.ICBackgroundColor, Elravo.ModelFramework.IModelWithShortId, Elravo.ModelFramework.ICShortId, Elravo.ModelFramework.Localization.IModelWithLocalizedStrings, Elravo.ModelFramework.IBusinessModel, Elravo.ModelFramework.ILegacyHierarchicalModel, Elravo.ModelFramework.IModelWithParent, Elravo.ModelFramework.Events.IModelUnchainingHandler, Elravo.ModelFramework.Events.IModelChainedHandler, Elravo.ModelFramework.ICParent, Elravo.ModelFramework.IModelWithProjectPartition, Elravo.ModelFramework.Schema.IQueryableModel, Elravo.ModelFramework.IBaseModelBase, Elravo.ModelFramework.IModelBase, Elravo.ModelFramework.IPublicPropertyChangedRaiser, System.ComponentModel.INotifyPropertyChanged, System.ComponentModel.INotifyPropertyChanging, System.IDisposable, Elravo.ModelFramework.Events.IModelDeletedHandler, Elravo.ModelFramework.Events.IModelDeletingHandler, Elravo.ModelFramework.Schema.IQueryable, Elravo.ModelFramework.ICProjectPartition, Elravo.ModelFramework.Localization.ICLocalizedStrings, Elravo.ModelFramework.ICDiagramItem, ZenreLio.Worlds.ILocationSettings, ZenreLio.Worlds.ICLinkStyleSettings, ZenreLio.Worlds.ICSpotStyleSettings, ZenreLio.Worlds.ICLocationCustomizableDisplayingDefaults, Elravo.ModelFramework.Schema.IContract
    {
        // Builds the two owned lists first, so the Children and Attachments getters return real
        // list objects from construction on, not null. Each list receives this instance and the
        // name of the property it backs.
        public Location()
        {
            this.mChildren = new Elravo.ModelFramework.CustodianObservableModelList<Elravo.ModelFramework.HierarchicalModel>(this, "Children");
            // Only the attachment list is a dependency list; children are kept as
            // HierarchicalModel entries in the other list type.
            this.mAttachments = new Elravo.ModelFramework.CustodianObservableModelDependencyList(this, "Attachments");
            return;
        }
        
        // Releases this class's own references in a fixed order: the attachment list, then the
        // preview image dependency, then the feature storage, and the base class last.
        public override void Dispose()
        {
            // Hands the attachment list to its own ClearAndDispose. mAttachments is not reset
            // afterwards, so it still refers to the same list object.
            this.mAttachments.ClearAndDispose();
            // The current field value is the object passed in, and the callback clears
            // PreviewImageAsset through its public setter rather than the field. The null
            // therefore travels the same custodian path, with the Normal flag, as any other
            // assignment.
            Elravo.ModelFramework.Utils.WrappedDisposeMethods.WrappedDispose(this.mPreviewImageAsset, () => {
                    this.PreviewImageAsset = null;
                    return;
                }
                );
            // Same pattern for the feature storage. Its setter uses the Transient flag, so
            // clearing it during disposal carries that flag too.
            Elravo.ModelFramework.Utils.WrappedDisposeMethods.WrappedDispose(this.mFeatureStorage, () => {
                    this.FeatureStorage = null;
                    return;
                }
                );
            // Runs only after the derived cleanup. Calling it earlier would run the inherited
            // teardown while this instance still holds its attachments, preview image and feature
            // storage.
            base.Dispose();
            return;
        }
        
        // Has no backing field. Both accessors address the localization helper with this instance
        // and the key "DisplayName", so the value read back is whatever text that helper returns
        // for this model. For example, after setting "North Gate", the next get returns GetText's
        // answer, not a cached copy.
        [Elravo.ModelFramework.Attributes.LocalizedStringModelProperty]
        public override string DisplayName
        {
            get
            {
                return Elravo.ModelFramework.Utils.LocalizationHelper.Instance.GetText(this, "DisplayName");
            }
            set
            {
                // The old value given to the custodian is read back through the getter, meaning
                // the localized text, not a stored field. The lambda writes through SetText, so
                // the text changes only if and when the custodian invokes it.
                Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "DisplayName", this.DisplayName, value, new System.Action<string>((string aVal) => {
                    Elravo.ModelFramework.Utils.LocalizationHelper.Instance.SetText(this, "DisplayName", aVal);
                    return;
                }
                ), Elravo.ModelFramework.Custodian.CustodianPropertyFlag.Normal);
                return;
            }
        }
        
        // The getter returns the list created in the constructor, or whatever list the setter last
        // stored.
        [Elravo.ModelFramework.UniqueElementsList]
        public override Elravo.ModelFramework.CustodianObservableModelList<Elravo.ModelFramework.HierarchicalModel> Children
        {
            get
            {
                return this.mChildren;
            }
            set
            {
                // Unlike every other setter here, this one assigns the field directly and raises
                // the change notification itself with a false second argument, without calling
                // SettingValue. Null is not checked, so assigning null makes Children return null.
                this.mChildren = value;
                this.RaisePropertyChanged("Children", false);
                return;
            }
        }
        
        // Replacing the whole list goes through the custodian with the current list as the old
        // value. Adding or removing single attachments goes through the list object itself and
        // never reaches this setter.
        [ZenreLio.General.ModelDependencyReferenceableTypesConstraint, Elravo.ModelFramework.Attributes.ApiExposedProperty]
        public Elravo.ModelFramework.CustodianObservableModelDependencyList Attachments
        {
            get
            {
                return this.mAttachments;
            }
            set
            {
                // The custodian receives both list references and a lambda that swaps the field.
                // If the custodian does not call the lambda, mAttachments keeps the old list.
                Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "Attachments", this.mAttachments, value, new System.Action<Elravo.ModelFramework.CustodianObservableModelDependencyList>((Elravo.ModelFramework.CustodianObservableModelDependencyList aVal) => {
                    this.mAttachments = aVal;
                    return;
                }
                ), Elravo.ModelFramework.Custodian.CustodianPropertyFlag.Normal);
                return;
            }
        }
        
        // Marked with neither the ApiExposedProperty nor the constraint attributes that the
        // neighbouring properties carry.
        public ZenreLio.General.ModelCustomization.FeatureStorage FeatureStorage
        {
            get
            {
                return this.mFeatureStorage;
            }
            set
            {
                // This is the only setter in the class that passes
                // CustodianPropertyFlag.Transient; every other custodian-routed setter passes
                // Normal. Changing the flag here also changes how Dispose's clearing of this
                // property is recorded.
                Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "FeatureStorage", this.mFeatureStorage, value, new System.Action<ZenreLio.General.ModelCustomization.FeatureStorage>((ZenreLio.General.ModelCustomization.FeatureStorage aVal) => {
                    this.mFeatureStorage = aVal;
                    return;
                }
                ), Elravo.ModelFramework.Custodian.CustodianPropertyFlag.Transient);
                return;
            }
        }
        
        // Starts as the rectangle at the origin with zero width and height, set by its field
        // initializer.
        public System.Windows.Rect PreviewImageViewBox
        {
            get
            {
                return this.mPreviewImageViewBox;
            }
            set
            {
                // Rect is a value type, so the custodian and the lambda each receive copies.
                // Changing a field of the returned Rect without assigning it back to this property
                // leaves the stored box unchanged.
                Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "PreviewImageViewBox", this.mPreviewImageViewBox, value, new System.Action<System.Windows.Rect>((System.Windows.Rect aVal) => {
                    this.mPreviewImageViewBox = aVal;
                    return;
                }
                ), Elravo.ModelFramework.Custodian.CustodianPropertyFlag.Normal);
                return;
            }
        }
        
        // Has no field initializer, so it starts at the enum's default value.
        public Elravo.ModelFramework.PreviewImageViewBoxModes PreviewImageViewBoxMode
        {
            get
            {
                return this.mPreviewImageViewBoxMode;
            }
            set
            {
                Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "PreviewImageViewBoxMode", this.mPreviewImageViewBoxMode, value, new System.Action<Elravo.ModelFramework.PreviewImageViewBoxModes>((Elravo.ModelFramework.PreviewImageViewBoxModes aVal) => {
                    this.mPreviewImageViewBoxMode = aVal;
                    return;
                }
                ), Elravo.ModelFramework.Custodian.CustodianPropertyFlag.Normal);
                return;
            }
        }
        
        // The attributes declare an Asset-only type constraint, an image file-category constraint
        // and a separate attached custodian type. The setter itself does no checking and stores
        // whatever dependency the lambda receives.
        [Elravo.ModelFramework.ModelDependencyTypeConstraint(new System.Type[] {typeof(ZenreLio.Assets.Asset)}), Elravo.ModelFramework.Attributes.AttachedCustodian(typeof(ZenreLio.Tools.AttachedPreviewImageContainerCustodian)), Elravo.ModelFramework.Attributes.ApiExposedProperty, ZenreLio.Assets.Tools.ModelDependencyAssetMimeTypeConstraint(ZalreZo.Data.FileCategory.Names.Image)]
        public Elravo.ModelFramework.ModelDependency PreviewImageAsset
        {
            get
            {
                return this.mPreviewImageAsset;
            }
            set
            {
                // Old and new dependency references both go to the custodian. Dispose later passes
                // whichever reference is stored here to WrappedDispose.
                Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "PreviewImageAsset", this.mPreviewImageAsset, value, new System.Action<Elravo.ModelFramework.ModelDependency>((Elravo.ModelFramework.ModelDependency aVal) => {
                    this.mPreviewImageAsset = aVal;
                    return;
                }
                ), Elravo.ModelFramework.Custodian.CustodianPropertyFlag.Normal);
                return;
            }
        }
        
        // Starts as an empty string, not null. The setter does not block null, so a caller can
        // still make the getter return null.
        public string OptTechnicalName
        {
            get
            {
                return this.mOptTechnicalName;
            }
            set
            {
                // The value is stored exactly as given: no trimming, casing or uniqueness check
                // happens before the custodian receives it.
                Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "OptTechnicalName", this.mOptTechnicalName, value, new System.Action<string>((string aVal) => {
                    this.mOptTechnicalName = aVal;
                    return;
                }
                ), Elravo.ModelFramework.Custodian.CustodianPropertyFlag.Normal);
                return;
            }
        }
        
        // Exposed to the API under the name LinkStyleType instead of its property name. Renaming
        // the property does not change that API name, but editing the attribute string does.
        [Elravo.ModelFramework.Attributes.ApiExposedProperty("LinkStyleType", true)]
        public LinkStyleKinds LinkStyleKind
        {
            get
            {
                return this.mLinkStyleKind;
            }
            set
            {
                // Like every enum setter here, it passes the value through unchecked, so an
                // undefined numeric enum value reaches the custodian as given.
                Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "LinkStyleKind", this.mLinkStyleKind, value, new System.Action<LinkStyleKinds>((LinkStyleKinds aVal) => {
                    this.mLinkStyleKind = aVal;
                    return;
                }
                ), Elravo.ModelFramework.Custodian.CustodianPropertyFlag.Normal);
                return;
            }
        }
        
        // Exposed under its own name. It shares the LocationMarkerSizes type with SpotStyleSize,
        // but the two are stored in separate fields and never affect each other.
        [Elravo.ModelFramework.Attributes.ApiExposedProperty("LinkStyleSize", true)]
        public LocationMarkerSizes LinkStyleSize
        {
            get
            {
                return this.mLinkStyleSize;
            }
            set
            {
                Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "LinkStyleSize", this.mLinkStyleSize, value, new System.Action<LocationMarkerSizes>((LocationMarkerSizes aVal) => {
                    this.mLinkStyleSize = aVal;
                    return;
                }
                ), Elravo.ModelFramework.Custodian.CustodianPropertyFlag.Normal);
                return;
            }
        }
        
        // Exposed to the API as SpotStyleType, in the same way that LinkStyleKind is exposed as
        // LinkStyleType.
        [Elravo.ModelFramework.Attributes.ApiExposedProperty("SpotStyleType", true)]
        public SpotStyleKinds SpotStyleKind
        {
            get
            {
                return this.mSpotStyleKind;
            }
            set
            {
                Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "SpotStyleKind", this.mSpotStyleKind, value, new System.Action<SpotStyleKinds>((SpotStyleKinds aVal) => {
                    this.mSpotStyleKind = aVal;
                    return;
                }
                ), Elravo.ModelFramework.Custodian.CustodianPropertyFlag.Normal);
                return;
            }
        }
        
        // The four style properties all pass true as the second attribute argument, while the
        // remaining ApiExposedProperty uses in this class give no arguments.
        [Elravo.ModelFramework.Attributes.ApiExposedProperty("SpotStyleSize", true)]
        public LocationMarkerSizes SpotStyleSize
        {
            get
            {
                return this.mSpotStyleSize;
            }
            set
            {
                Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "SpotStyleSize", this.mSpotStyleSize, value, new System.Action<LocationMarkerSizes>((LocationMarkerSizes aVal) => {
                    this.mSpotStyleSize = aVal;
                    return;
                }
                ), Elravo.ModelFramework.Custodian.CustodianPropertyFlag.Normal);
                return;
            }
        }
        
        // First of five display-name visibility flags, one each for link, spot, zone, path and
        // image. All five start true from their field initializers and are stored independently,
        // so switching one off leaves the other four unchanged.
        [Elravo.ModelFramework.Attributes.ApiExposedProperty]
        public bool ShowDisplayNameForLink
        {
            get
            {
                return this.mShowDisplayNameForLink;
            }
            set
            {
                // Each of the five flags has its own property name in the custodian call. Copying
                // this block for a new kind requires changing both the name string and the field
                // in the lambda, or the change is recorded under the wrong property.
                Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "ShowDisplayNameForLink", this.mShowDisplayNameForLink, value, new System.Action<bool>((bool aVal) => {
                    this.mShowDisplayNameForLink = aVal;
                    return;
                }
                ), Elravo.ModelFramework.Custodian.CustodianPropertyFlag.Normal);
                return;
            }
        }
        
        [Elravo.ModelFramework.Attributes.ApiExposedProperty]
        public bool ShowDisplayNameForSpot
        {
            get
            {
                return this.mShowDisplayNameForSpot;
            }
            set
            {
                Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "ShowDisplayNameForSpot", this.mShowDisplayNameForSpot, value, new System.Action<bool>((bool aVal) => {
                    this.mShowDisplayNameForSpot = aVal;
                    return;
                }
                ), Elravo.ModelFramework.Custodian.CustodianPropertyFlag.Normal);
                return;
            }
        }
        
        [Elravo.ModelFramework.Attributes.ApiExposedProperty]
        public bool ShowDisplayNameForZone
        {
            get
            {
                return this.mShowDisplayNameForZone;
            }
            set
            {
                Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "ShowDisplayNameForZone", this.mShowDisplayNameForZone, value, new System.Action<bool>((bool aVal) => {
                    this.mShowDisplayNameForZone = aVal;
                    return;
                }
                ), Elravo.ModelFramework.Custodian.CustodianPropertyFlag.Normal);
                return;
            }
        }
        
        [Elravo.ModelFramework.Attributes.ApiExposedProperty]
        public bool ShowDisplayNameForPath
        {
            get
            {
                return this.mShowDisplayNameForPath;
            }
            set
            {
                Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "ShowDisplayNameForPath", this.mShowDisplayNameForPath, value, new System.Action<bool>((bool aVal) => {
                    this.mShowDisplayNameForPath = aVal;
                    return;
                }
                ), Elravo.ModelFramework.Custodian.CustodianPropertyFlag.Normal);
                return;
            }
        }
        
        [Elravo.ModelFramework.Attributes.ApiExposedProperty]
        public bool ShowDisplayNameForImage
        {
            get
            {
                return this.mShowDisplayNameForImage;
            }
            set
            {
                Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "ShowDisplayNameForImage", this.mShowDisplayNameForImage, value, new System.Action<bool>((bool aVal) => {
                    this.mShowDisplayNameForImage = aVal;
                    return;
                }
                ), Elravo.ModelFramework.Custodian.CustodianPropertyFlag.Normal);
                return;
            }
        }
        
        // First of five display-name colours, one per kind. Each field initializer builds its own
        // white Color instance, so the fields do not share one object.
        [Elravo.ModelFramework.Attributes.ApiExposedProperty]
        public Elravo.ModelFramework.Types.Color DisplayNameColorForLink
        {
            get
            {
                return this.mDisplayNameColorForLink;
            }
            set
            {
                // The colour passes to the custodian as given. No comparison against the current
                // colour happens in this setter before SettingValue is called.
                Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "DisplayNameColorForLink", this.mDisplayNameColorForLink, value, new System.Action<Elravo.ModelFramework.Types.Color>((Elravo.ModelFramework.Types.Color aVal) => {
                    this.mDisplayNameColorForLink = aVal;
                    return;
                }
                ), Elravo.ModelFramework.Custodian.CustodianPropertyFlag.Normal);
                return;
            }
        }
        
        [Elravo.ModelFramework.Attributes.ApiExposedProperty]
        public Elravo.ModelFramework.Types.Color DisplayNameColorForSpot
        {
            get
            {
                return this.mDisplayNameColorForSpot;
            }
            set
            {
                Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "DisplayNameColorForSpot", this.mDisplayNameColorForSpot, value, new System.Action<Elravo.ModelFramework.Types.Color>((Elravo.ModelFramework.Types.Color aVal) => {
                    this.mDisplayNameColorForSpot = aVal;
                    return;
                }
                ), Elravo.ModelFramework.Custodian.CustodianPropertyFlag.Normal);
                return;
            }
        }
        
        [Elravo.ModelFramework.Attributes.ApiExposedProperty]
        public Elravo.ModelFramework.Types.Color DisplayNameColorForZone
        {
            get
            {
                return this.mDisplayNameColorForZone;
            }
            set
            {
                Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "DisplayNameColorForZone", this.mDisplayNameColorForZone, value, new System.Action<Elravo.ModelFramework.Types.Color>((Elravo.ModelFramework.Types.Color aVal) => {
                    this.mDisplayNameColorForZone = aVal;
                    return;
                }
                ), Elravo.ModelFramework.Custodian.CustodianPropertyFlag.Normal);
                return;
            }
        }
        
        [Elravo.ModelFramework.Attributes.ApiExposedProperty]
        public Elravo.ModelFramework.Types.Color DisplayNameColorForPath
        {
            get
            {
                return this.mDisplayNameColorForPath;
            }
            set
            {
                Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "DisplayNameColorForPath", this.mDisplayNameColorForPath, value, new System.Action<Elravo.ModelFramework.Types.Color>((Elravo.ModelFramework.Types.Color aVal) => {
                    this.mDisplayNameColorForPath = aVal;
                    return;
                }
                ), Elravo.ModelFramework.Custodian.CustodianPropertyFlag.Normal);
                return;
            }
        }
        
        [Elravo.ModelFramework.Attributes.ApiExposedProperty]
        public Elravo.ModelFramework.Types.Color DisplayNameColorForImage
        {
            get
            {
                return this.mDisplayNameColorForImage;
            }
            set
            {
                Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "DisplayNameColorForImage", this.mDisplayNameColorForImage, value, new System.Action<Elravo.ModelFramework.Types.Color>((Elravo.ModelFramework.Types.Color aVal) => {
                    this.mDisplayNameColorForImage = aVal;
                    return;
                }
                ), Elravo.ModelFramework.Custodian.CustodianPropertyFlag.Normal);
                return;
            }
        }
        
        // First of five integer display-name sizes, each starting at 11.
        [Elravo.ModelFramework.Attributes.ApiExposedProperty]
        public int DisplayNameSizeForLink
        {
            get
            {
                return this.mDisplayNameSizeForLink;
            }
            set
            {
                // No range check is made, so zero, negative or very large sizes reach the
                // custodian unchanged.
                Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "DisplayNameSizeForLink", this.mDisplayNameSizeForLink, value, new System.Action<int>((int aVal) => {
                    this.mDisplayNameSizeForLink = aVal;
                    return;
                }
                ), Elravo.ModelFramework.Custodian.CustodianPropertyFlag.Normal);
                return;
            }
        }
        
        [Elravo.ModelFramework.Attributes.ApiExposedProperty]
        public int DisplayNameSizeForSpot
        {
            get
            {
                return this.mDisplayNameSizeForSpot;
            }
            set
            {
                Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "DisplayNameSizeForSpot", this.mDisplayNameSizeForSpot, value, new System.Action<int>((int aVal) => {
                    this.mDisplayNameSizeForSpot = aVal;
                    return;
                }
                ), Elravo.ModelFramework.Custodian.CustodianPropertyFlag.Normal);
                return;
            }
        }
        
        [Elravo.ModelFramework.Attributes.ApiExposedProperty]
        public int DisplayNameSizeForZone
        {
            get
            {
                return this.mDisplayNameSizeForZone;
            }
            set
            {
                Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "DisplayNameSizeForZone", this.mDisplayNameSizeForZone, value, new System.Action<int>((int aVal) => {
                    this.mDisplayNameSizeForZone = aVal;
                    return;
                }
                ), Elravo.ModelFramework.Custodian.CustodianPropertyFlag.Normal);
                return;
            }
        }
        
        [Elravo.ModelFramework.Attributes.ApiExposedProperty]
        public int DisplayNameSizeForPath
        {
            get
            {
                return this.mDisplayNameSizeForPath;
            }
            set
            {
                Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "DisplayNameSizeForPath", this.mDisplayNameSizeForPath, value, new System.Action<int>((int aVal) => {
                    this.mDisplayNameSizeForPath = aVal;
                    return;
                }
                ), Elravo.ModelFramework.Custodian.CustodianPropertyFlag.Normal);
                return;
            }
        }
        
        [Elravo.ModelFramework.Attributes.ApiExposedProperty]
        public int DisplayNameSizeForImage
        {
            get
            {
                return this.mDisplayNameSizeForImage;
            }
            set
            {
                Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "DisplayNameSizeForImage", this.mDisplayNameSizeForImage, value, new System.Action<int>((int aVal) => {
                    this.mDisplayNameSizeForImage = aVal;
                    return;
                }
                ), Elravo.ModelFramework.Custodian.CustodianPropertyFlag.Normal);
                return;
            }
        }
        
        // The drop-shadow flags cover the same five kinds plus a sixth, for text, and all six
        // start true.
        [Elravo.ModelFramework.Attributes.ApiExposedProperty]
        public bool DropShadowForLink
        {
            get
            {
                return this.mDropShadowForLink;
            }
            set
            {
                // Stored like the other flags. A drop-shadow flag and its matching show-name flag
                // are separate fields, so either can be true while the other is false.
                Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "DropShadowForLink", this.mDropShadowForLink, value, new System.Action<bool>((bool aVal) => {
                    this.mDropShadowForLink = aVal;
                    return;
                }
                ), Elravo.ModelFramework.Custodian.CustodianPropertyFlag.Normal);
                return;
            }
        }
        
        [Elravo.ModelFramework.Attributes.ApiExposedProperty]
        public bool DropShadowForSpot
        {
            get
            {
                return this.mDropShadowForSpot;
            }
            set
            {
                Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "DropShadowForSpot", this.mDropShadowForSpot, value, new System.Action<bool>((bool aVal) => {
                    this.mDropShadowForSpot = aVal;
                    return;
                }
                ), Elravo.ModelFramework.Custodian.CustodianPropertyFlag.Normal);
                return;
            }
        }
        
        [Elravo.ModelFramework.Attributes.ApiExposedProperty]
        public bool DropShadowForZone
        {
            get
            {
                return this.mDropShadowForZone;
            }
            set
            {
                Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "DropShadowForZone", this.mDropShadowForZone, value, new System.Action<bool>((bool aVal) => {
                    this.mDropShadowForZone = aVal;
                    return;
                }
                ), Elravo.ModelFramework.Custodian.CustodianPropertyFlag.Normal);
                return;
            }
        }
        
        [Elravo.ModelFramework.Attributes.ApiExposedProperty]
        public bool DropShadowForPath
        {
            get
            {
                return this.mDropShadowForPath;
            }
            set
            {
                Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "DropShadowForPath", this.mDropShadowForPath, value, new System.Action<bool>((bool aVal) => {
                    this.mDropShadowForPath = aVal;
                    return;
                }
                ), Elravo.ModelFramework.Custodian.CustodianPropertyFlag.Normal);
                return;
            }
        }
        
        [Elravo.ModelFramework.Attributes.ApiExposedProperty]
        public bool DropShadowForImage
        {
            get
            {
                return this.mDropShadowForImage;
            }
            set
            {
                Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "DropShadowForImage", this.mDropShadowForImage, value, new System.Action<bool>((bool aVal) => {
                    this.mDropShadowForImage = aVal;
                    return;
                }
                ), Elravo.ModelFramework.Custodian.CustodianPropertyFlag.Normal);
                return;
            }
        }
        
        // Text has a drop-shadow setting only; this class has no show, colour or size property for
        // text.
        [Elravo.ModelFramework.Attributes.ApiExposedProperty]
        public bool DropShadowForText
        {
            get
            {
                return this.mDropShadowForText;
            }
            set
            {
                Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "DropShadowForText", this.mDropShadowForText, value, new System.Action<bool>((bool aVal) => {
                    this.mDropShadowForText = aVal;
                    return;
                }
                ), Elravo.ModelFramework.Custodian.CustodianPropertyFlag.Normal);
                return;
            }
        }
        
        // Assigned in the constructor, and afterwards only through the custodian lambda in the
        // Attachments setter.
        private Elravo.ModelFramework.CustodianObservableModelDependencyList mAttachments;
        
        // Has no initializer, so it stays null until set through FeatureStorage. Dispose passes it
        // to WrappedDispose whatever its value.
        private ZenreLio.General.ModelCustomization.FeatureStorage mFeatureStorage;
        
        // Its default is the rectangle (0, 0, 0, 0), not Rect.Empty, and the two are different
        // values.
        private System.Windows.Rect mPreviewImageViewBox = new System.Windows.Rect(0.0, 0.0, 0.0, 0.0);
        
        // Null until a preview image is assigned through the PreviewImageAsset setter.
        private Elravo.ModelFramework.ModelDependency mPreviewImageAsset;
        
        // Has no initializer, so it starts at the enum's default.
        private Elravo.ModelFramework.PreviewImageViewBoxModes mPreviewImageViewBoxMode;
        
        // Assigned in the constructor and by the Children setter, which writes it directly without
        // the custodian.
        private Elravo.ModelFramework.CustodianObservableModelList<Elravo.ModelFramework.HierarchicalModel> mChildren;
        
        private string mOptTechnicalName = string.Empty;
        
        // These four enum fields have no initializers, so each starts at the default value of its
        // enum.
        private LinkStyleKinds mLinkStyleKind;
        
        private LocationMarkerSizes mLinkStyleSize;
        
        private SpotStyleKinds mSpotStyleKind;
        
        private LocationMarkerSizes mSpotStyleSize;
        
        // The show-name defaults below are all true. A new Location therefore shows names for
        // every kind until a setter changes one.
        private bool mShowDisplayNameForLink = true;
        
        private bool mShowDisplayNameForSpot = true;
        
        private bool mShowDisplayNameForZone = true;
        
        private bool mShowDisplayNameForPath = true;
        
        private bool mShowDisplayNameForImage = true;
        
        // Every colour default is white, converted from the WPF Colors palette into the
        // framework's own Color type.
        private Elravo.ModelFramework.Types.Color mDisplayNameColorForLink = new Elravo.ModelFramework.Types.Color(System.Windows.Media.Colors.White);
        
        private Elravo.ModelFramework.Types.Color mDisplayNameColorForSpot = new Elravo.ModelFramework.Types.Color(System.Windows.Media.Colors.White);
        
        private Elravo.ModelFramework.Types.Color mDisplayNameColorForZone = new Elravo.ModelFramework.Types.Color(System.Windows.Media.Colors.White);
        
        private Elravo.ModelFramework.Types.Color mDisplayNameColorForPath = new Elravo.ModelFramework.Types.Color(System.Windows.Media.Colors.White);
        
        private Elravo.ModelFramework.Types.Color mDisplayNameColorForImage = new Elravo.ModelFramework.Types.Color(System.Windows.Media.Colors.White);
        
        // All five size defaults are the literal 11. Changing one here affects only new instances
        // whose size is never set.
        private int mDisplayNameSizeForLink = 11;
        
        private int mDisplayNameSizeForSpot = 11;
        
        private int mDisplayNameSizeForZone = 11;
        
        private int mDisplayNameSizeForPath = 11;
        
        private int mDisplayNameSizeForImage = 11;
        
        // The drop-shadow defaults, including the text one, are all true.
        private bool mDropShadowForLink = true;
        
        private bool mDropShadowForSpot = true;
        
        private bool mDropShadowForZone = true;
        
        private bool mDropShadowForPath = true;
        
        private bool mDropShadowForImage = true;
        
        private bool mDropShadowForText = true;
        
        // Marked transient and returns a static field, so every Location returns the same schema
        // object from this property.
        [Elravo.ModelFramework.Attributes.TransientModelProperty]
        public override Elravo.ModelFramework.Schema.IClassSchema ClassSchema
        {
            get
            {
                return Location.sClassSchema;
            }
        }
        
        // Each interface-schema property returns the static field with the matching name. Four of
        // them (BackgroundColor, DiagramItem, ShortId, Parent) override base members, and the
        // other eleven are declared here for the first time.
        [Elravo.ModelFramework.Attributes.TransientModelProperty]
        public Elravo.ModelFramework.Schema.IInterfaceSchema AttachmentsInterfaceSchema
        {
            get
            {
                return Location.sAttachmentsInterfaceSchema;
            }
        }
        
        [Elravo.ModelFramework.Attributes.TransientModelProperty]
        public Elravo.ModelFramework.Schema.IInterfaceSchema DisplayNameInterfaceSchema
        {
            get
            {
                return Location.sDisplayNameInterfaceSchema;
            }
        }
        
        [Elravo.ModelFramework.Attributes.TransientModelProperty]
        public Elravo.ModelFramework.Schema.IInterfaceSchema FeatureStorageInterfaceSchema
        {
            get
            {
                return Location.sFeatureStorageInterfaceSchema;
            }
        }
        
        [Elravo.ModelFramework.Attributes.TransientModelProperty]
        public Elravo.ModelFramework.Schema.IInterfaceSchema PreviewImageViewBoxInterfaceSchema
        {
            get
            {
                return Location.sPreviewImageViewBoxInterfaceSchema;
            }
        }
        
        [Elravo.ModelFramework.Attributes.TransientModelProperty]
        public Elravo.ModelFramework.Schema.IInterfaceSchema PreviewImageInterfaceSchema
        {
            get
            {
                return Location.sPreviewImageInterfaceSchema;
            }
        }
        
        // An override, so code reaching this property through the base type gets Location's static
        // schema rather than the base class's.
        [Elravo.ModelFramework.Attributes.TransientModelProperty]
        public override Elravo.ModelFramework.Schema.IInterfaceSchema BackgroundColorInterfaceSchema
        {
            get
            {
                return Location.sBackgroundColorInterfaceSchema;
            }
        }
        
        [Elravo.ModelFramework.Attributes.TransientModelProperty]
        public override Elravo.ModelFramework.Schema.IInterfaceSchema DiagramItemInterfaceSchema
        {
            get
            {
                return Location.sDiagramItemInterfaceSchema;
            }
        }
        
        [Elravo.ModelFramework.Attributes.TransientModelProperty]
        public Elravo.ModelFramework.Schema.IInterfaceSchema LocationInterfaceSchema
        {
            get
            {
                return Location.sLocationInterfaceSchema;
            }
        }
        
        [Elravo.ModelFramework.Attributes.TransientModelProperty]
        public override Elravo.ModelFramework.Schema.IInterfaceSchema ShortIdInterfaceSchema
        {
            get
            {
                return Location.sShortIdInterfaceSchema;
            }
        }
        
        [Elravo.ModelFramework.Attributes.TransientModelProperty]
        public Elravo.ModelFramework.Schema.IInterfaceSchema OptTechnicalNameInterfaceSchema
        {
            get
            {
                return Location.sOptTechnicalNameInterfaceSchema;
            }
        }
        
        // Also an override; the parent relationship itself is inherited, but its schema answer
        // comes from this class's static field.
        [Elravo.ModelFramework.Attributes.TransientModelProperty]
        public override Elravo.ModelFramework.Schema.IInterfaceSchema ParentInterfaceSchema
        {
            get
            {
                return Location.sParentInterfaceSchema;
            }
        }
        
        [Elravo.ModelFramework.Attributes.TransientModelProperty]
        public Elravo.ModelFramework.Schema.IInterfaceSchema ChildrenInterfaceSchema
        {
            get
            {
                return Location.sChildrenInterfaceSchema;
            }
        }
        
        [Elravo.ModelFramework.Attributes.TransientModelProperty]
        public Elravo.ModelFramework.Schema.IInterfaceSchema LinkStyleSettingsInterfaceSchema
        {
            get
            {
                return Location.sLinkStyleSettingsInterfaceSchema;
            }
        }
        
        [Elravo.ModelFramework.Attributes.TransientModelProperty]
        public Elravo.ModelFramework.Schema.IInterfaceSchema SpotStyleSettingsInterfaceSchema
        {
            get
            {
                return Location.sSpotStyleSettingsInterfaceSchema;
            }
        }
        
        [Elravo.ModelFramework.Attributes.TransientModelProperty]
        public Elravo.ModelFramework.Schema.IInterfaceSchema LocationCustomizableDisplayingDefaultsInterfaceSchema
        {
            get
            {
                return Location.sLocationCustomizableDisplayingDefaultsInterfaceSchema;
            }
        }
        
        // Returns the same readonly static as StaticTypeInfo below, so the instance and the static
        // accessor always agree.
        [Elravo.ModelFramework.Attributes.TransientModelProperty]
        public override Elravo.Tools.StaticUtils.TypeInfo TypeInfo
        {
            get
            {
                return Location.sTypeInfo;
            }
        }
        
        // Lets callers get the type info without an instance. Its value is fixed once the type has
        // been initialized.
        [Elravo.ModelFramework.Attributes.TransientModelProperty]
        public static Elravo.Tools.StaticUtils.TypeInfo StaticTypeInfo
        {
            get
            {
                return Location.sTypeInfo;
            }
        }
        
        // These schema statics are not readonly and are shared by every instance, so assigning one
        // changes what all Location objects return at once.
        private static Elravo.ModelFramework.Schema.IClassSchema sClassSchema;
        
        private static Elravo.ModelFramework.Schema.IInterfaceSchema sAttachmentsInterfaceSchema;
        
        private static Elravo.ModelFramework.Schema.IInterfaceSchema sDisplayNameInterfaceSchema;
        
        private static Elravo.ModelFramework.Schema.IInterfaceSchema sFeatureStorageInterfaceSchema;
        
        private static Elravo.ModelFramework.Schema.IInterfaceSchema sPreviewImageViewBoxInterfaceSchema;
        
        private static Elravo.ModelFramework.Schema.IInterfaceSchema sPreviewImageInterfaceSchema;
        
        private static Elravo.ModelFramework.Schema.IInterfaceSchema sBackgroundColorInterfaceSchema;
        
        private static Elravo.ModelFramework.Schema.IInterfaceSchema sDiagramItemInterfaceSchema;
        
        private static Elravo.ModelFramework.Schema.IInterfaceSchema sLocationInterfaceSchema;
        
        private static Elravo.ModelFramework.Schema.IInterfaceSchema sShortIdInterfaceSchema;
        
        private static Elravo.ModelFramework.Schema.IInterfaceSchema sOptTechnicalNameInterfaceSchema;
        
        private static Elravo.ModelFramework.Schema.IInterfaceSchema sParentInterfaceSchema;
        
        private static Elravo.ModelFramework.Schema.IInterfaceSchema sChildrenInterfaceSchema;
        
        private static Elravo.ModelFramework.Schema.IInterfaceSchema sLinkStyleSettingsInterfaceSchema;
        
        private static Elravo.ModelFramework.Schema.IInterfaceSchema sSpotStyleSettingsInterfaceSchema;
        
        private static Elravo.ModelFramework.Schema.IInterfaceSchema sLocationCustomizableDisplayingDefaultsInterfaceSchema;
        
        // Readonly and resolved once during type initialization from typeof(Location). Because the
        // class is sealed, this matches the runtime type of every instance.
        private static readonly Elravo.Tools.StaticUtils.TypeInfo sTypeInfo = Elravo.Tools.StaticUtils.TypeInfoManager.GetTypeInfo(typeof(ZenreLio.Worlds.Location));
    }
}
