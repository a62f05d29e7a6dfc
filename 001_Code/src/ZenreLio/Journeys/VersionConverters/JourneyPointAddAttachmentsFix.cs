/*
 * Two converters take JourneyPoint from version 1 to 2 by adding an Attachments property. The
 * default converter declares the property with a Create instruction. The custodian-pass converter
 * then gives each point its own fresh dependency list and logs that the property was initialized.
 * Both refer to the property by the same literal name "Attachments", so that name must match the
 * model property in every place it appears.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.VersionConversion;
using Elravo.ModelFramework.VersionConversion.Actions;
using Elravo.Tools.StaticUtils;
using System.Collections.Generic;

namespace ZenreLio.Journeys.VersionConverters
{
    [VersionConverter(typeof(JourneyPoint))]
    public class JourneyPointAddAttachmentsFix: DefaultVersionConverter
    {
        /// <summary>
        /// The Create instruction is registered in the constructor, so every instance carries it
        /// before the framework asks for its versions.
        /// </summary>
        public JourneyPointAddAttachmentsFix()
        {
            var lAttachmentsInstruction = new Instruction("Attachments", InstructionType.Create);
            Instructions.Add(lAttachmentsInstruction);
        }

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
    }

    /// <summary>
    /// Shares the 1 to 2 version range with the converter above but runs only in the custodian
    /// pass. Here the new Attachments property receives an actual list object.
    /// </summary>
    [VersionConverter(typeof(JourneyPoint))]
    public class JourneyPointAddAttachmentsFixCustodianPass : IVersionConverter
    {
        public int GetFromVersion(TypeInfo aTypeInfo)
        {
            return 1;
        }

        public int GetToVersion(TypeInfo aTypeInfo)
        {
            return 2;
        }

        public virtual int MaxFromSaveFileVersion
        {
            get { return int.MaxValue; }
        }

        public TypeInfo TargetType
        {
            get { return null; }
        }

        public ConversionPasses PerformedPasses
        {
            get { return ConversionPasses.CustodianPass; }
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

        /// <summary>
        /// Only the custodian pass is declared, so this entry point and PostConvert throw if they
        /// are called.
        /// </summary>
        public List<IConverterLogEntryAction> Convert(BaseModel aModel, PropertyContainer aFromPropertyContainer, PropertyContainer aToPropertyContainer)
        {
            throw new System.NotSupportedException();
        }

        public List<IConverterLogEntryAction> PostConvert(BaseModel aModel)
        {
            throw new System.NotSupportedException();
        }

        public List<IConverterLogEntryAction> CustodianConvert(BaseModel aModel)
        {
            List<IConverterLogEntryAction> lLogEntryActions = new List<IConverterLogEntryAction>();

            // The cast assumes the attribute registered this converter for JourneyPoint only. Any
            // other model type would throw InvalidCastException here.
            JourneyPoint lJourneyPoint = (JourneyPoint)aModel;

            // The list is created with the point as its owner and "Attachments" as its property
            // name, so each point gets its own list and none is shared.
            lJourneyPoint.Attachments = new CustodianObservableModelDependencyList(lJourneyPoint, "Attachments");
            // The log entry names the same property as the list and the Create instruction.
            lLogEntryActions.Add(new InitializeAddedPropertyAction("Attachments"));

            return lLogEntryActions;
        }

        public void ClearCache()
        {
        }
    }
}
