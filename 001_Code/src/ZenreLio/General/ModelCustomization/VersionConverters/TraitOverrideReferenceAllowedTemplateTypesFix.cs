/*
 * Runs in the custodian pass after a project loads, for trait overrides of versions 1 to 3 whose
 * layer is above BasicTrait. For each referencable type it adds an "unset" placeholder to the
 * AllowedModelTemplates value. It adds an "all templates allowed" placeholder only when no listed
 * template belongs to that type. TraitManager is initialized for this work and deinitialized in a
 * finally block. Convert and PostConvert throw NotSupportedException, because PerformedPasses
 * reports only CustodianConvert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.VersionConversion;
using ZenreLio.General.ModelCustomization.Tools;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.General.ModelCustomization.VersionConverters
{
    /// <summary>
    /// Whenever loading trait overrides before v3, and the trait layer is above project layer, we need to update the reference templates (deriving templates where once not allowed, now they via empty placeholders)
    /// </summary>
    [VersionConverter(typeof(TraitOverride))]
    public class TraitOverrideReferenceAllowedTemplateTypesFix : IVersionConverter
    {
        public int GetFromVersion(TypeInfo aTypeInfo)
        {
            return 1;
        }

        public int GetToVersion(TypeInfo aTypeInfo)
        {
            return 3;
        }

        public int MaxFromSaveFileVersion
        {
            get { return int.MaxValue; }
        }

        /// <summary>
        /// Returns null here, while the attribute names TraitOverride as the type.
        /// </summary>
        public TypeInfo TargetType
        {
            get { return null; }
        }

        /// <summary>
        /// The framework is told to call only CustodianConvert, so the two throwing methods must
        /// not be reached.
        /// </summary>
        public ConversionPasses PerformedPasses
        {
            get { return ConversionPasses.CustodianConvert; }
        }

        public ConverterContext.Contexts SerializationContexts
        {
            get { return ConverterContext.Contexts.ElravoProjectLoaded; }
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

        public List<IConverterLogEntryAction> Convert(BaseModel aModel, PropertyContainer aFromPropertyContainer, PropertyContainer aToPropertyContainer)
        {
            throw new NotSupportedException();
        }

        public List<IConverterLogEntryAction> PostConvert(BaseModel aModel)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Models that are not a TraitOverride, or are at BasicTrait layer or below, pass through
        /// unchanged. In every case an empty log list is returned.
        /// </summary>
        public List<IConverterLogEntryAction> CustodianConvert(BaseModel aModel)
        {
            var vTraitOverride = aModel as TraitOverride;
            if (vTraitOverride != null && vTraitOverride.TraitLayer > TraitOverride.TraitLayers.BasicTrait)
            {
                // Check current value if it exists
                List<ModelReference<ModelTemplate>> vCurrentAllowedTemplates = null;
                TraitOverrideMetaData vAllowedModelTemplatesData;
                object vValue;

                // Goes on only when the override has an AllowedModelTemplates entry that holds a
                // Value; otherwise the current list stays null and nothing is written.
                if (vTraitOverride.MetaDatas.TryGetValue("AllowedModelTemplates", out vAllowedModelTemplatesData)
                    && vAllowedModelTemplatesData.MetaData.TryGetValue(TraitOverrideMetaData.MetaDataTypes.Value, out vValue))
                {
                    vCurrentAllowedTemplates = (List<ModelReference<ModelTemplate>>) vValue;
                }

                if (vCurrentAllowedTemplates != null)
                {
                    // Initialize and Deinitialize come as a pair: the finally block deinitializes
                    // even if adding placeholders or writing the value throws.
                    TraitManager.Initialize();
                    try
                    {
                        // Add new placeholders versions
                        vCurrentAllowedTemplates = vCurrentAllowedTemplates.ToList();
                        // Each type gets an unset placeholder. The all-allowed placeholder is
                        // added only if no resolved template's folder maps to this type. For
                        // example, if one listed template sits in this type's folder, only the
                        // unset placeholder is added.
                        foreach (System.Type vReferencableType in CommonConsts.ReferencableTypes)
                        {
                            // Add unset version
                            vCurrentAllowedTemplates.Add(new ModelReference<ModelTemplate>(TraitManager.GetUnsetModelTemplateAllowedId(vReferencableType)));

                            // Add *only* if we don't allow deriving templates of that type in general (explicitly restrict listed deriving templates)
                            System.Type vInnerModelType = vReferencableType;
                            // The check runs over the list as it is at this point, including
                            // placeholders added so far. Entries whose Model is null count as not
                            // belonging to the type.
                            if (vCurrentAllowedTemplates.All(vAllowedModelTemplate =>
                            {
                                var vModelTemplate = vAllowedModelTemplate.Model;
                                if (vModelTemplate != null)
                                {
                                    IModelTemplatesTypedFolder vTypedFolder = vModelTemplate.Parent as IModelTemplatesTypedFolder;
                                    TypeInfo vTypeInfo = TraitManager.GetModelType(vTypedFolder);

                                    // The lambda uses the captured local vInnerModelType for the
                                    // type it compares against.
                                    return vTypeInfo.DotNetType != vInnerModelType; // Only allow new placeholder if the loaded template does not belong to the same type (in which case derived templates are allowed)
                                }

                                return true;
                            }))
                            {
                                vCurrentAllowedTemplates.Add(new ModelReference<ModelTemplate>(TraitManager.GetAllModelTemplatesAllowedId(vReferencableType)));
                            }
                        }

                        // Set value
                        TraitManager.Instance.OverrideTraitDataValue(vTraitOverride, "AllowedModelTemplates", vCurrentAllowedTemplates, false);
                    }
                    finally
                    {
                        TraitManager.Deinitialize();
                    }
                }
            }

            return new List<IConverterLogEntryAction>();
        }

        /// <summary>
        /// No state is kept between calls, so there is nothing to clear.
        /// </summary>
        public void ClearCache()
        {
        }
    }
}
