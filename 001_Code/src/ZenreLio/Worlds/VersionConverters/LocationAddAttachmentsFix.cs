/*
 * Declares converters that take Location through versions 1→2, 2→3 and 3→4. The 2→3 step adds
 * Attachments and PreviewImageAsset as property entries. A separate custodian-pass converter
 * spanning 1→3 fills both with objects bound to the location. Step 1→2 uses only the default
 * conversion, and 3→4 adds KeepAspectRatio with the value true.
 */
using System.Collections.Generic;
using ZenreLio.Tools;
using Elravo.ModelFramework;
using Elravo.ModelFramework.VersionConversion;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.Worlds.VersionConverters
{
    [VersionConverter(typeof(Location))]
    public class LocationAddAttachmentsFix : DefaultVersionConverter
    {
        public LocationAddAttachmentsFix()
        {
            // These Add instructions give no value; the objects themselves are created in
            // CustodianConvert of LocationAddAttachmentsFixCustodianPass.
            var instruction = new Instruction("Attachments", InstructionType.Add);

            Instructions.Add(instruction);

            var instruction2 = new Instruction("PreviewImageAsset", InstructionType.Add);

            Instructions.Add(instruction2);
        }

        public override int GetFromVersion(TypeInfo aTypeInfo)
        {
            return 2;
        }

        public override int GetToVersion(TypeInfo aTypeInfo)
        {
            return 3;
        }

        public override TypeInfo TargetType => null;
    }

    /// <summary>
    /// Implements IVersionConverter directly, and PerformedPasses names only the Custodian pass;
    /// Convert and PostConvert throw NotSupportedException. The 1→3 range covers locations saved at
    /// either version 1 or version 2.
    /// </summary>
    [VersionConverter(typeof(Location))]
    public class LocationAddAttachmentsFixCustodianPass : Elravo.ModelFramework.VersionConversion.IVersionConverter
    {
        public int GetFromVersion(TypeInfo aTypeInfo)
        {
            return 1;
        }

        public int GetToVersion(TypeInfo aTypeInfo)
        {
            return 3;
        }

        /// <summary>
        /// A limit of int.MaxValue places no upper bound on the save-file version.
        /// </summary>
        public virtual int MaxFromSaveFileVersion => int.MaxValue;

        public TypeInfo TargetType => null;

        public ConversionPasses PerformedPasses => ConversionPasses.Custodian;

        public ModelFramework.Serialization.ConverterContext.Contexts SerializationContexts => ModelFramework.Serialization.ConverterContext.Contexts.PartitionConditionalPersist;

        public bool IsPersistencyRelevant => true;

        public bool ExactFosterlingTypeMatch => true;

        public bool ReadOnly => false;

        public List<IConverterLogEntryAction> Convert(BaseModel aModel, PropertyContainer aFromPropertyContainer, PropertyContainer aToPropertyContainer)
        {
            throw new System.NotSupportedException();
        }

        public List<IConverterLogEntryAction> PostConvert(BaseModel aModel)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// The cast is unchecked, so aModel must be a Location. An Attachments list owned by the
        /// location and a preview-image asset dependency are created, and one
        /// InitializeAddedPropertyAction is logged for each, in that order.
        /// </summary>
        public List<IConverterLogEntryAction> CustodianConvert(BaseModel aModel)
        {
            var result = new List<IConverterLogEntryAction>();
            var lLocation = (Location)aModel;
            lLocation.Attachments = new CustodianObservableModelDependencyList(lLocation, "Attachments");
            result.Add(new InitializeAddedPropertyAction("Attachments"));

            lLocation.PreviewImageAsset = ModelDependencyHelper.CreateAssetModelDependency(lLocation);
            result.Add(new InitializeAddedPropertyAction("PreviewImageAsset"));
            return result;
        }

        public void ClearCache()
        {
            
        }
    }

    [VersionConverter(typeof(Location))]
    public class LocationPartitionAllowedTypeVersionIncreaseFix : DefaultVersionConverter
    {
        public override int GetFromVersion(TypeInfo aTypeInfo)
        {
            return 1;
        }

        public override int GetToVersion(TypeInfo aTypeInfo)
        {
            return 2;
        }

        public override TypeInfo TargetType => null;
    }

    [VersionConverter(typeof(Location))]
    public class LocationAddLockAspectRatioFix : DefaultVersionConverter
    {
        public LocationAddLockAspectRatioFix()
        {
            // Locations converted from version 3 get KeepAspectRatio set to true.
            var instruction = new Instruction("KeepAspectRatio", InstructionType.Add) { Value = true };

            Instructions.Add(instruction);
        }

        public override int GetFromVersion(TypeInfo aTypeInfo)
        {
            return 3;
        }

        public override int GetToVersion(TypeInfo aTypeInfo)
        {
            return 4;
        }

        public override TypeInfo TargetType => null;
    }
}
