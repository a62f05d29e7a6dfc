/*
 * Version converters that migrate saved models for model customization and trait templates. Two
 * increase-version converters and one custodian converter take their version steps from per-type
 * tables keyed on the model's .NET type, while the TraitOverrideMetaData and TraitOverride
 * converters use fixed version steps. The property-container converters rewrite data either
 * through Instructions added in a constructor or by adjusting a dictionary value after
 * base.Convert. The custodian converters report only the Custodian pass, throw from Convert and
 * PostConvert, and change the live model in CustodianConvert, making their writes inside
 * DoInCustodianMode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Utils;
using Elravo.ModelFramework.VersionConversion;
using ZenreLio.Entities;
using ZenreLio.General.ModelCustomization.Tools;
using ZenreLio.Story;
using ZenreLio.Worlds;
using Elravo.Tools.StaticUtils;
using Elravo.ModelFramework.Serialization;
using ZalreZo.Data;

namespace ZenreLio.General.ModelCustomization.VersionConverters
{
    /// <summary>
    /// Covers a single version step per type, ending at the version that
    /// IntroduceModelCustomizationFix.GetToVersionEx gives: Location converts from 4 to 5, and
    /// ActorsFolder from 1 to 2.
    /// </summary>
    [VersionConverter(typeof(WorldsUserFolder))]
    [VersionConverter(typeof(ActorsFolder))]
    [VersionConverter(typeof(IModelWithFeatureStorage))]
    [VersionConverter(typeof(ActorsUserFolder))]
    [VersionConverter(typeof(StoryFolder))]
    [VersionConverter(typeof(WorldsFolder))]
    public class IntroduceModelCustomizationIncreaseVersionFix : DefaultVersionConverter
    {
        #region properties
        public override bool ExactFosterlingTypeMatch
        {
            get { return false; }
        }

        /// <summary>
        /// A type missing from the table gets 0, so its step becomes -1 to 0.
        /// </summary>
        public override int GetFromVersion(TypeInfo aTypeInfo)
        {
            return IntroduceModelCustomizationFix.GetToVersionEx(aTypeInfo) - 1;
        }

        public override int GetToVersion(TypeInfo aTypeInfo)
        {
            return IntroduceModelCustomizationFix.GetToVersionEx(aTypeInfo);
        }

        public override TypeInfo TargetType
        {
            get { return null; }
        }
        #endregion
    }

    /// <summary>
    /// Custodian converter that gives feature-storage models a new FeatureStorage. Its range starts
    /// at 1 and ends at the table value, so Location spans 1 to 5 and DialogFragment 1 to 2.
    /// </summary>
    [VersionConverter(typeof(IModelWithFeatureStorage))]
    [VersionConverter(typeof(ActorsFolder))]
    [VersionConverter(typeof(ActorsUserFolder))]
    [VersionConverter(typeof(StoryFolder))]
    [VersionConverter(typeof(WorldsFolder))]
    [VersionConverter(typeof(WorldsUserFolder))]
    public class IntroduceModelCustomizationFix : IVersionConverter
    {
        #region properties
        public bool ExactFosterlingTypeMatch
        {
            get { return false; }
        }

        /// <summary>
        /// Compares exact types with ==, so a subclass of a listed type does not match and falls
        /// through to 0; each type appears once, so the order of the checks does not change the
        /// result.
        /// </summary>
        public static int GetToVersionEx(TypeInfo aTypeInfo)
        {
            var lType = aTypeInfo.DotNetType;

            if(lType == typeof(Entity))
                return 3;
            if(lType == typeof(Dialog))
                return 3;
            if(lType == typeof(DialogFragment))
                return 2;
            if(lType == typeof(FlowFragment))
                return 3;
            if(lType == typeof(Location))
                return 5;
            if(lType == typeof(ActorsFolder))
                return 2;
            if(lType == typeof(ActorsUserFolder))
                return 2;
            if(lType == typeof(StoryFolder))
                return 2;
            if(lType == typeof(WorldsFolder))
                return 2;
            if(lType == typeof(WorldsUserFolder))
                return 2;

            return 0;
        }

        public int GetFromVersion(TypeInfo aTypeInfo)
        {
            return 1;
        }

        public int GetToVersion(TypeInfo aTypeInfo)
        {
            return GetToVersionEx(aTypeInfo);
        }

        public TypeInfo TargetType
        {
            get { return null; }
        }

        public int MaxFromSaveFileVersion { get { return int.MaxValue; } }
        public ConversionPasses PerformedPasses { get { return ConversionPasses.Custodian; } }
        public ConverterContext.Contexts SerializationContexts { get { return ConverterContext.Contexts.OutputUncompressedModel; } }
        public bool IsPersistencyRelevant { get { return true; } }
        public bool ReadOnly { get { return false; } }

        #endregion

        #region functions
        public void ClearCache()
        {
            // nothing to do
        }

        /// <summary>
        /// Throws because this converter works only through CustodianConvert, and PerformedPasses
        /// names the Custodian pass alone.
        /// </summary>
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
            var lRetVal = new List<IConverterLogEntryAction> { };

            // Models that are not IModelWithFeatureStorage are left unchanged; for the others, any
            // existing FeatureStorage is replaced by a new one from ModelGenerator.Make, assigned
            // in custodian mode.
            var lFeatureStorageModel = aModel as IModelWithFeatureStorage;
            if (lFeatureStorageModel != null)
            {
                lFeatureStorageModel.DoInCustodianMode(mdl => mdl.FeatureStorage = ModelGenerator.Make<FeatureStorage>());
            }
            // The entry is appended whether or not storage was added, so the returned list always
            // holds exactly one entry.
            lRetVal.Add(new ConverterLogEntryAction("Added feature storage."));

            return lRetVal;
        }
        #endregion
    }

    /// <summary>
    /// Step 1 to 2 of TraitOverrideMetaData: after the default conversion, changes the stored Value
    /// of an AllowedAssetCategories entry from an int to the FileCategory.Names enum.
    /// </summary>
    [VersionConverter(typeof(TraitOverrideMetaData))]
    public class TraitOverrideMetaDataAssetCategoryFix : DefaultVersionConverter
    {
        #region properties
        public override int GetFromVersion(TypeInfo aTypeInfo)
        {
            return 1;
        }

        public override int GetToVersion(TypeInfo aTypeInfo)
        {
            return 2;
        }

        public override TypeInfo TargetType
        {
            get { return null; }
        }
        #endregion

        public override List<IConverterLogEntryAction> Convert(BaseModel aModel, PropertyContainer aFromPropertyContainer, PropertyContainer aToPropertyContainer)
        {
            var lRetVal = base.Convert(aModel, aFromPropertyContainer, aToPropertyContainer);

            // Migrate AssetCategory from integer to FileCategory.Names
            PropertyWrapper lPropertyName;
            // The property name is read from the source container, while the value is changed in
            // the target container after base.Convert has run.
            if (aFromPropertyContainer.Properties.TryGetValue("PropertyName", out lPropertyName))
            {
                var lShowModeValue = lPropertyName.Value as string;
                if (lShowModeValue == "AllowedAssetCategories")
                {
                    var lMetaDataValueInfo = GetDictValueInfo(aModel, aToPropertyContainer, "MetaData", TraitOverrideMetaData.MetaDataTypes.Value);
                    // Only an int is converted; a missing entry or a value of another type is left
                    // as it is, so data that is already converted is untouched. The cast keeps the
                    // number: an int 3 becomes (FileCategory.Names)3, even if no enum member has
                    // that value.
                    if (lMetaDataValueInfo != null && lMetaDataValueInfo.ProxyValue is int)
                    {
                        var lIntValue = (int)lMetaDataValueInfo.ProxyValue;
                        var lFileCategoryValue = (FileCategory.Names)lIntValue;
                        lMetaDataValueInfo.ProxyValue = lFileCategoryValue;
                    }
                }
            }
            return lRetVal;
        }
    }

    /// <summary>
    /// Step 2 to 3 on TraitOverrideMetaData, following the asset category step on the same type,
    /// handled entirely by the Change instruction on PropertyName.
    /// </summary>
    [VersionConverter(typeof(TraitOverrideMetaData))]
    public class TraitOverrideMetaDataBooleanDisplayAsComboboxFix : DefaultVersionConverter
    {
        #region constuction
        public TraitOverrideMetaDataBooleanDisplayAsComboboxFix()
        {
            // Rename DisplayAsCheckbox MetaData entry to DisplayAsCombobox
            var lChangePropName = new Instruction("PropertyName", InstructionType.Change)
            {
                Value = "DisplayAsCombobox",
                MatchedValue = "DisplayAsCheckbox"
            };
            // Added in the constructor, so the instruction is in place before this converter runs
            // any conversion, and no Convert override is needed.
            Instructions.Add(lChangePropName);
        }
        #endregion

        #region properties
        public override int GetFromVersion(TypeInfo aTypeInfo)
        {
            return 2;
        }

        public override int GetToVersion(TypeInfo aTypeInfo)
        {
            return 3;
        }
        public override TypeInfo TargetType
        {
            get { return null; }
        }
        #endregion
    }

    /// <summary>
    /// Step 1 to 2 on TraitOverride: renames the DisplayAsCheckbox key of the MetaDatas dictionary
    /// to DisplayAsCombobox, the key that TraitOverrideBooleanDisplayAsComboboxCustodianFix looks
    /// up for the same step.
    /// </summary>
    [VersionConverter(typeof(TraitOverride))]
    public class TraitOverrideBooleanDisplayAsComboboxFix : DefaultVersionConverter
    {
        #region constuction
        public TraitOverrideBooleanDisplayAsComboboxFix()
        {
            // Rename DisplayAsCheckbox MetaData entry to DisplayAsCombobox
            var lChangeDictKey = new Instruction("MetaDatas", InstructionType.ChangeDictKey)
            {
                Key = "DisplayAsCheckbox",
                TargetKey = "DisplayAsCombobox"
            };
            Instructions.Add(lChangeDictKey);
        }
        #endregion

        #region properties
        public override int GetFromVersion(TypeInfo aTypeInfo)
        {
            return 1;
        }

        public override int GetToVersion(TypeInfo aTypeInfo)
        {
            return 2;
        }
        public override TypeInfo TargetType
        {
            get { return null; }
        }
        #endregion
    }

    /// <summary>
    /// Custodian converter for TraitOverride 1 to 2: it inverts an existing DisplayAsCombobox
    /// value. Where there is none, it sets DisplayAsCombobox and GridHeight on feature-blueprint
    /// overrides whose origin value is boolean.
    /// </summary>
    [VersionConverter(typeof(TraitOverride))]
    public class TraitOverrideBooleanDisplayAsComboboxCustodianFix : IVersionConverter
    {
        #region properties
        #region IVersionConverter Members
        public int GetFromVersion(TypeInfo aTypeInfo)
        {
            return 1;
        }

        public int GetToVersion(TypeInfo aTypeInfo)
        {
            return 2;
        }

        public int MaxFromSaveFileVersion
        {
            get { return int.MaxValue; }
        }

        public TypeInfo TargetType
        {
            get { return null; }
        }

        public ConversionPasses PerformedPasses
        {
            get { return ConversionPasses.Custodian; }
        }

        public ConverterContext.Contexts SerializationContexts
        {
            get { return ConverterContext.Contexts.OutputUncompressedModel; }
        }

        public bool IsPersistencyRelevant
        {
            get { return true; }
        }

        public bool ExactFosterlingTypeMatch
        {
            get { return true; }
        }

        public bool ReadOnly
        {
            get { return false; }
        }
        #endregion
        #endregion

        #region functions
        #region IVersionConverter Members
        public List<IConverterLogEntryAction> Convert(BaseModel aModel, PropertyContainer aFromPropertyContainer, PropertyContainer aToPropertyContainer)
        {
            throw new NotSupportedException();
        }

        public List<IConverterLogEntryAction> PostConvert(BaseModel aModel)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Models that are not TraitOverride pass through untouched and still get an empty list.
        /// </summary>
        public List<IConverterLogEntryAction> CustodianConvert(BaseModel aModel)
        {
            var lOverride = aModel as TraitOverride;
            // Overridden Booleans migration
            if (lOverride != null)
            {
                // Records whether an existing value was migrated, so the TraitManager path below
                // runs only when no DisplayAsCombobox entry with a Value was found.
                var lDoneOverrideMetaDataBoolean = false;
                TraitOverrideMetaData lOldMetaData;
                // Looks up the new key name, so an entry still stored as DisplayAsCheckbox is not
                // found here and the fallback path runs instead.
                if (lOverride.MetaDatas.TryGetValue("DisplayAsCombobox", out lOldMetaData))
                {
                    // Migrate DisplayAsCheckbox to DisplayAsCombobox
                    object lOldValue;

                    if (lOldMetaData.MetaData.TryGetValue(TraitOverrideMetaData.MetaDataTypes.Value, out lOldValue))
                    {
                        // The stored value is cast to bool and written back inverted inside
                        // custodian mode: a stored true becomes false, and false becomes true.
                        lOldMetaData.DoInCustodianMode(mdl =>
                            mdl.MetaData[TraitOverrideMetaData.MetaDataTypes.Value] = !(bool) lOldValue);
                        lDoneOverrideMetaDataBoolean = true;
                    }
                }
                if (!lDoneOverrideMetaDataBoolean)
                {
                    // This method is called in the PreConverting-operation (when GetResolvedUserTrait is not yet available),
                    // so we init TraitManager manually here
                    if (lOverride.TraitLayer == TraitOverride.TraitLayers.FeatureBlueprint)
                    {
                        // Only feature-blueprint overrides reach this point; overrides on other
                        // layers with no migrated entry are left unchanged.
                        TraitManager.Initialize();
                        // The try/finally pairs Initialize with Deinitialize, so TraitManager is
                        // torn down even if the lookup or an override throws.
                        try
                        {
                            var lBaseValue = TraitManager.Instance.GetOriginTraitValue(lOverride);
                            // Non-boolean origin values get no overrides; for a boolean,
                            // DisplayAsCombobox is set to true and GridHeight to 2.
                            if (lBaseValue is BooleanTraitValue)
                            {
                                TraitManager.Instance.OverrideTraitDataValue(lOverride, "DisplayAsCombobox", true, false);
                                TraitManager.Instance.OverrideTraitDataValue(lOverride, "GridHeight", 2, false);
                            }
                        }
                        finally
                        {
                            TraitManager.Deinitialize();
                        }
                    }
                }
            }
            // Returns an empty log list on every path, whether or not anything was changed.
            return new List<IConverterLogEntryAction> { };
        }

        public void ClearCache()
        {
            // nothing to do
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// One-step converter to the versions in its own table, which are higher than those in
    /// IntroduceModelCustomizationFix for every listed type: Location goes from 6 to 7,
    /// WorldsFolder from 3 to 4, and DialogFragment from 2 to 3.
    /// </summary>
    [VersionConverter(typeof(WorldsFolder))]
    [VersionConverter(typeof(WorldsUserFolder))]
    [VersionConverter(typeof(ActorsFolder))]
    [VersionConverter(typeof(StoryFolder))]
    [VersionConverter(typeof(IModelWithFeatureStorage))]
    [VersionConverter(typeof(ActorsUserFolder))]
    public class IntroduceTraitTemplatesIncreaseVersionFix : DefaultVersionConverter
    {
        #region properties
        public override bool ExactFosterlingTypeMatch
        {
            get { return false; }
        }

        #region DefaultVersionConverter Members
        public override int GetFromVersion(TypeInfo aTypeInfo)
        {
            return GetToVersionEx(aTypeInfo) - 1;
        }

        public override int GetToVersion(TypeInfo aTypeInfo)
        {
            return GetToVersionEx(aTypeInfo);
        }
        /// <summary>
        /// Uses the same exact type comparison as IntroduceModelCustomizationFix.GetToVersionEx,
        /// but an unlisted type returns -1, which makes its step -2 to -1.
        /// </summary>
        public static int GetToVersionEx(TypeInfo aTypeInfo)
        {
            var lType = aTypeInfo.DotNetType;

            if (lType == typeof(Entity))
                return 5;
            if (lType == typeof(Dialog))
                return 4;
            if (lType == typeof(DialogFragment))
                return 3;
            if (lType == typeof(FlowFragment))
                return 4;
            if (lType == typeof(Location))
                return 7;
            if (lType == typeof(ActorsFolder))
                return 3;
            if (lType == typeof(ActorsUserFolder))
                return 3;
            if (lType == typeof(StoryFolder))
                return 3;
            if (lType == typeof(WorldsFolder))
                return 4;
            if (lType == typeof(WorldsUserFolder))
                return 4;

            return -1;
        }

        public override TypeInfo TargetType
        {
            get { return null; }
        }
        #endregion
        #endregion
    }
}
