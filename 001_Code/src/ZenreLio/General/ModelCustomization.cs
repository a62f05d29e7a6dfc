/*
 * Helpers here query trait and feature overrides through the TraitManager singleton, and
 * converters move Notes, asset, story, link and world models to new versions. The kind checks
 * classify an override by the runtime type of the value that TraitManager returns as its origin
 * trait value. An override is exportable only when it is a non-basic, ready override whose
 * resolved ExportPolicy includes XmlExport. The three Notes types are listed in two converters for
 * the same 1 to 2 step: one keeps the default behavior, and the other gives each model that lacks
 * one a new FeatureStorage during the custodian pass. The last converter looks up each type's
 * starting version and moves it up by exactly one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using Elravo.ModelFramework;
using ZalreZo;
using ZalreZo.Data;
using Elravo.Tools.StaticUtils;
using Elravo.Tools;
using Elravo.ModelFramework.Diff;
using Elravo.ModelFramework.Collision;
using Elravo.ModelFramework.Utils;
using Elravo.ModelFramework.VersionConversion;
using System.Security.Cryptography;
using Elravo.SourceControl;
using Elravo.Works.SourceControl;
using Elravo.Core;
using Elravo.SourceControlManager;
using Elravo.WpfFramework;
using PluginHost = Elravo.SourceControlManager.AccessCSAPIMT;
using PluginHostInterfaces = Elravo.AccessCSAPIMT;
using Elravo.SourceControlManager.ConflictResolution;
using Elravo.SourceControlManager.Logging;
using Elravo.SourceControlManager.Model;
using Elravo.WpfFramework.Dialogs.Generic;
using Elravo.WpfFramework.Plugins;
using Elravo.WpfFramework.Tools;
using Elravo.WpfFramework.Dialogs.Specific;
using AWSClient = Elravo.Works.SourceControl.AWSClient;
namespace ZenreLio.General
{
    namespace ModelCustomization
    {
        namespace Tools
        {
            /// <summary>
            /// Every member reads through TraitManager.Instance, so the manager must be available
            /// before any of these extensions is called.
            /// </summary>
            public static class TraitManagerExtensions
            {
                /// <summary>
                /// Determines whether the specified trait override, especially its current override value,
                /// is a value in a template feature that holds the value of the enumeration.
                /// </summary>
                /// <param name="aTraitOverride">The trait override.</param>
                public static bool IsEnumeration(this TraitOverride aTraitOverride)
                {
                    // The result depends only on the type that GetOriginTraitValue returns; a null
                    // result fails the is test and gives false, as it does in the two checks
                    // below.
                    return (TraitManager.Instance.GetOriginTraitValue(aTraitOverride) is EnumTraitValue);
                }

                /// <summary>
                /// Determines whether the specified trait override, especially its current override value,
                /// is a value in a template feature that stores a reference to an object model.
                /// </summary>
                /// <param name="aTraitOverride">The trait override.</param>
                public static bool IsReferenceTrait(this TraitOverride aTraitOverride)
                {
                    var traitValue = TraitManager.Instance.GetOriginTraitValue(aTraitOverride);
                    return traitValue is ReferenceTraitValue;
                }

                /// <summary>
                /// Determines whether the specified trait override, especially its current override value,
                /// is a value in a template feature that stores a QueryReferenceStrip data.
                /// </summary>
                /// <param name="aTraitOverride">The trait override.</param>
                public static bool IsQueryReferenceStrip(this TraitOverride aTraitOverride)
                {
                    var traitValue = TraitManager.Instance.GetOriginTraitValue(aTraitOverride);
                    return traitValue is QueryReferenceStripTraitValue;
                }

                /// <summary>
                /// Determines whether [is exportable] [the specified trait].
                /// </summary>
                /// <param name="aTrait">The trait.</param>
                public static bool IsExportable(this TraitBase aTrait)
                {
                    // Any trait that is not a TraitOverride, including null, is reported as not
                    // exportable before the manager is consulted.
                    var traitOverride = (aTrait as TraitOverride);
                    if (traitOverride == null) return false;

                    // Basic-layer overrides are rejected before the readiness check and the
                    // metadata lookup.
                    if (traitOverride.TraitLayer == TraitOverride.TraitLayers.BasicTrait) return false;

                    if (!TraitManager.Instance.IsTraitReady(traitOverride)) return false;

                    // now we check for the ExportPolicy Meta-Data
                    var exportPolicy = TraitManager.Instance.GetResolvedMetaData<ExportPolicies>(traitOverride, "ExportPolicy", TraitOverrideMetaData.MetaDataTypes.Value);
                    // ExportPolicies is tested as a flag set: a resolved value that combines
                    // XmlExport with another flag keeps the XmlExport bit after the AND and
                    // returns true, while a value without that bit masks to 0 and returns false.
                    return ((exportPolicy & ExportPolicies.XmlExport) != 0);
                }

                public static string GetCmtTechnicalName(this TraitOverride aTrait)
                {
                    // The override overload returns its own TechnicalName, while the feature
                    // overload below takes the name from the home feature that TraitManager
                    // resolves, not from the override itself.
                    return aTrait.TechnicalName;
                }

                public static string GetCmtTechnicalName(this FeatureOverride aFeature)
                {
                    return TraitManager.Instance.GetHomeFeature(aFeature).TechnicalName;
                }

                /// <summary>
                /// Deferred iterator: none of the body runs until the sequence is enumerated. A
                /// storage whose OriginTemplate.Model is null yields an empty sequence.
                /// </summary>
                public static IEnumerable<FeatureOverride> GetTemplateFeatureIterator(this FeatureStorage aStorage)
                {
                    // my origin is a model template
                    if (aStorage.OriginTemplate.Model != null)
                    {
                        // loop over all available feature and return them if they are ready (e.g. checked for consistency and so forth)
                        foreach (var feature in aStorage.OriginTemplate.Model.Features)
                        {
                            // Features the manager does not report as ready are skipped silently,
                            // so callers may receive fewer features than the template holds.
                            if (!TraitManager.Instance.IsFeatureReady(feature)) continue;

                            yield return feature;
                        }
                    }

                    yield break;
                }

                /// <summary>
                /// Given a trait this function tries to get to the most parent object model.
                /// </summary>
                /// <param name="aTraitOverride">Trait override instance.</param>
                /// <returns>Parent object model(s).</returns>
                public static IModelWithFeatureStorage GetCustomizableModel(this TraitOverride aTraitOverride)
                {
                    // Only model-layer overrides are resolved; when Verify reports that the layer
                    // is not Model, the method returns null without walking any parents.
                    if (!ZalreZo.StaticUtils.DebugUtils.Verify(aTraitOverride.TraitLayer == TraitOverride.TraitLayers.Model)) return null;

                    var decorator = aTraitOverride as TraitOverrideDecorator;
                    if (decorator == null)
                    {
                        // A plain override is taken to sit three Parent levels below its model. A
                        // null Parent at any level throws, and an object that is not
                        // IModelWithFeatureStorage becomes null through the as cast.
                        return aTraitOverride.Parent.Parent.Parent as IModelWithFeatureStorage;
                    }

                    // Decorators are resolved through their owner's model instead of the Parent
                    // chain.
                    return decorator.Owner.Model as IModelWithFeatureStorage;
                }

                public static bool IsLocalizable(this TraitBase aTrait)
                {
                  // isLocal starts as false and is passed by ref, so the result is whatever
                  // TryToGetResolvedMetaData leaves in it. The Try call's own return value is not
                  // checked, and the Invalid layer argument is passed as given.
                  bool isLocal = false;
                  TraitManager.Instance.TryToGetResolvedMetaData(aTrait, "IsLocalized", TraitOverrideMetaData.MetaDataTypes.Value, TraitOverride.TraitLayers.Invalid, ref isLocal);

                  return isLocal;
                }
            }//TraitManagerExtensions
        }//namespace Tools
        namespace VersionConverters
        {
            /// <summary>
            /// Declares only the 1 to 2 step for the three Notes types, with a null target type;
            /// the converter below covers the same types and versions and adds the feature storage.
            /// </summary>
            [VersionConverter(typeof(ZenreLio.Notes.Document))]
            [VersionConverter(typeof(ZenreLio.Notes.NotesUserFolder))]
            [VersionConverter(typeof(ZenreLio.Notes.NotesFolder))]
            public class MakeNotesCustomizableIncreaseVersionFix : DefaultVersionConverter
            {
                public override int GetFromVersion(TypeInfo aTypeInfo)
                {
                    return 1;
                }

                public override int GetToVersion(TypeInfo aTypeInfo)
                {
                    return 2;
                }

                public override Elravo.Tools.StaticUtils.TypeInfo TargetType
                {
                    get { return null; }
                }
            }//MakeNotesCustomizableIncreaseVersionFix

            /// <summary>
            /// Implements IVersionConverter directly rather than deriving from
            /// DefaultVersionConverter. PerformedPasses names only the custodian pass, and Convert
            /// and PostConvert throw NotSupportedException if they are called.
            /// </summary>
            [VersionConverter(typeof(ZenreLio.Notes.NotesUserFolder))]
            [VersionConverter(typeof(ZenreLio.Notes.Document))]
            [VersionConverter(typeof(ZenreLio.Notes.NotesFolder))]
            public class MakeNotesCustomizableFix : IVersionConverter
            {
                public int GetFromVersion(TypeInfo aTypeInfo)
                {
                    return 1;
                }

                public int GetToVersion(TypeInfo aTypeInfo)
                {
                    return 2;
                }

                public Elravo.Tools.StaticUtils.TypeInfo TargetType
                {
                    get { return null; }
                }

                public int MaxFromSaveFileVersion
                {
                    // int.MaxValue sets no upper limit on the save-file version this converter
                    // accepts.
                    get { return int.MaxValue; }
                }

                public ConversionPasses PerformedPasses
                {
                    get { return Elravo.ModelFramework.VersionConversion.ConversionPasses.CustodianConversion; }
                }

                public Elravo.ModelFramework.Serialization.ConverterContext.Contexts SerializationContexts
                {
                    // Declares the converter for the business-model save context.
                    get { return Elravo.ModelFramework.Serialization.ConverterContext.Contexts.BusinessModelSave; }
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

                /// <summary>
                /// The converter keeps no cache, so there is nothing to clear.
                /// </summary>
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

                /// <summary>
                /// A model that is not IModelWithFeatureStorage, or that already has a storage,
                /// comes back with an empty list, so it passes unchanged and writes no log entry.
                /// </summary>
                public List<IConverterLogEntryAction> CustodianConvert(BaseModel aModel)
                {
                    var result = new List<IConverterLogEntryAction>();

                    var model = aModel as IModelWithFeatureStorage;
                    // The cast to ICFeatureStorage throws InvalidCastException for any
                    // IModelWithFeatureStorage that does not also implement it. The Verify
                    // condition both gates the conversion and reports a model that already has a
                    // storage.
                    if ((model != null) && ZalreZo.StaticUtils.DebugUtils.Verify(((ICFeatureStorage)model).FeatureStorage == null, "Converter trying to handle model already having a feature storage! Inform MaRe!"))
                    {
                        // The storage is assigned inside DoInCustodianMode through the lambda's
                        // mdl argument, not through the outer variable.
                        model.DoInCustodianMode(mdl =>
                        {
                            ((ICFeatureStorage)mdl).FeatureStorage = ModelGenerator.Make<FeatureStorage>();
                        });
                        // Each converted model adds exactly one log entry.
                        result.Add(new ConverterLogEntryAction("Added feature storage."));
                    }

                    return result;
                }
            }//MakeNotesCustomizableFix

            [VersionConverter(typeof(ZenreLio.Assets.Asset))]
            [VersionConverter(typeof(ZenreLio.Story.Hub))]
            [VersionConverter(typeof(ZenreLio.Story.Jump))]
            [VersionConverter(typeof(Link))]
            [VersionConverter(typeof(ZenreLio.Assets.AssetsUserFolder))]
            [VersionConverter(typeof(ZenreLio.Assets.AssetsFolder))]
            [VersionConverter(typeof(ZenreLio.Worlds.Zone))]
            [VersionConverter(typeof(ZenreLio.Worlds.Path))]
            [VersionConverter(typeof(ZenreLio.Worlds.Spot))]
            public class MakeRemainingModelsCustomizableIncreaseVersionFix : DefaultVersionConverter
            {
                /// <summary>
                /// Maps each declared type to its starting version. For example, Zone gives 4, so
                /// GetToVersion returns 5, and Asset gives 3, so it moves to 4. Any type missing
                /// from this chain throws ArgumentException, so the VersionConverter attributes
                /// above and this chain must list the same types.
                /// </summary>
                public static int GetFromVersionEx(TypeInfo aTypeInfo)
                {
                    if (aTypeInfo.DotNetType == typeof(ZenreLio.Assets.Asset))
                    {
                        return 3;
                    }
                    else if (aTypeInfo.DotNetType == typeof(ZenreLio.Worlds.Zone))
                    {
                        return 4;
                    }
                    else if (aTypeInfo.DotNetType == typeof(ZenreLio.Worlds.Path))
                    {
                        return 4;
                    }
                    else if (aTypeInfo.DotNetType == typeof(ZenreLio.Worlds.Spot))
                    {
                        return 4;
                    }
                    else if (aTypeInfo.DotNetType == typeof(Link))
                    {
                        return 2;
                    }
                    else if (aTypeInfo.DotNetType == typeof(ZenreLio.Story.Hub))
                    {
                        return 2;
                    }
                    else if (aTypeInfo.DotNetType == typeof(ZenreLio.Story.Jump))
                    {
                        return 3;
                    }
                    else if (aTypeInfo.DotNetType == typeof(ZenreLio.Assets.AssetsFolder))
                    {
                        return 1;
                    }
                    else if (aTypeInfo.DotNetType == typeof(ZenreLio.Assets.AssetsUserFolder))
                    {
                        return 1;
                    }
                    else
                    {
                        throw new ArgumentException("Wrong model type supplied!");
                    }
                }

                public override int GetFromVersion(TypeInfo aTypeInfo)
                {
                    return GetFromVersionEx(aTypeInfo);
                }

                public override int GetToVersion(TypeInfo aTypeInfo)
                {
                    // The target is always one above the start, so every listed type moves up by
                    // exactly one version.
                    return GetFromVersionEx(aTypeInfo) + 1;
                }

                public override Elravo.Tools.StaticUtils.TypeInfo TargetType
                {
                    // A null target type means this converter declares no target type, as in the
                    // other default converters here.
                    get { return null; }
                }
            }//MakeRemainingModelsCustomizableIncreaseVersionFix
        }//VersionConverters
    }//ModelCustomization
}
