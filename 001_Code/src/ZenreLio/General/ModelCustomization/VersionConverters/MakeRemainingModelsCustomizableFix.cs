/*
 * Adds an empty FeatureStorage to models of the listed types while they are converted from version
 * 1, in the custodian pass only. Of the converter entry points, only CustodianConvert does any
 * work: Convert and PostConvert throw if they are ever called, and PerformedPasses names only the
 * custodian pass. The target version is not fixed here but derived from another converter's
 * from-version, so these two must stay in step.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.CSharp;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Utils;
using ZenreLio.Assets;
using ZenreLio.Worlds;
using ZenreLio.Story;
using Elravo.Tools.StaticUtils;
using ZalreZo.StaticUtils;
using Elravo.ModelFramework.Events;
using Elravo.ModelFramework.CSharp.BuilderTemplates;
using Elravo.ModelFramework.Utils.EventArgs;
using Elravo.ModelFramework.VersionConversion;
using System.Collections.Generic;
using ZalreZo.Data;
using Elravo.ModelFramework.Attributes;
using System;

namespace ZenreLio.General.ModelCustomization.VersionConverters
{
    [VersionConverter(typeof(Asset))]
    [VersionConverter(typeof(Worlds.Path))]
    [VersionConverter(typeof(Spot))]
    [VersionConverter(typeof(Hub))]
    [VersionConverter(typeof(AssetsUserFolder))]
    [VersionConverter(typeof(Link))]
    [VersionConverter(typeof(Zone))]
    [VersionConverter(typeof(Jump))]
    [VersionConverter(typeof(AssetsFolder))]
    public class MakeRemainingModelsCustomizableFix: IVersionConverter
    {
        public int GetFromVersion(TypeInfo aTypeInfo)
        {
            return 1;
        }

        /// <summary>
        /// The target version is one above the from-version that
        /// MakeRemainingModelsCustomizableIncreaseVersionFix reports for the same type, so if that
        /// returns 3 this converter lifts the model from 1 to 4.
        /// </summary>
        public int GetToVersion(TypeInfo aTypeInfo)
        {
            return MakeRemainingModelsCustomizableIncreaseVersionFix.GetFromVersionEx(aTypeInfo)+1;
        }

        public TypeInfo TargetType
        {
            get { return null; }
        }

        public int MaxFromSaveFileVersion
        {
            get { return int.MaxValue; }
        }

        /// <summary>
        /// Only the custodian pass is declared, which is why Convert and PostConvert below can
        /// throw NotSupportedException.
        /// </summary>
        public ConversionPasses PerformedPasses
        {
            get { return ConversionPasses.CustodianPass;}
        }

        public Elravo.ModelFramework.Serialization.ConverterContext.Contexts SerializationContexts
        {
            get { return global::Elravo.ModelFramework.Serialization.ConverterContext.Contexts.All; }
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

        public void ClearCache()
        {
        }

        public List<IConverterLogEntryAction> Convert(BaseModel aModel, 
                                                        PropertyContainer aFromPropertyContainer, 
                                                        PropertyContainer aToPropertyContainer)
        {
            throw new NotSupportedException();
        }

        public List<global::Elravo.ModelFramework.VersionConversion.IConverterLogEntryAction> PostConvert(global::Elravo.ModelFramework.BaseModel aModel)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// custodian generation --> to create a FeatureStorage for converted models
        /// </summary>
        public List<IConverterLogEntryAction> CustodianConvert(BaseModel aModel)
        {
            // An empty list is returned for models that do not implement IModelWithFeatureStorage,
            // so they pass through unchanged with no log entry.
            List<IConverterLogEntryAction> logEntryActions = new List<IConverterLogEntryAction>();

            IModelWithFeatureStorage iWithStorage = aModel as IModelWithFeatureStorage;
            // The Verify result gates the step. A model that already holds a storage is reported
            // through DebugUtils and is not given a second one.
            if(iWithStorage != null && DebugUtils.Verify(iWithStorage.FeatureStorage == null, "Converter trying to handle model already having a feature storage! Inform JoRo!")) {
                //special handling for IModelWithFeatureStorage to provide a proper initial feature storage
                iWithStorage.DoInCustodianMode(mdl => {
                    // The assignment runs inside DoInCustodianMode on the same model, so the new
                    // storage is set in custodian mode.
                    mdl.FeatureStorage = ModelGenerator.Make<FeatureStorage>();
                });
                // The log entry is written only when a storage was actually created.
                logEntryActions.Add(new ConverterLogEntryAction("Added feature storage."));
            }

            return logEntryActions;
        }
    }
}
