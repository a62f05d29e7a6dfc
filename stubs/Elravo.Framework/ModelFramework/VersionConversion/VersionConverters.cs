// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Elravo.ModelFramework.Serialization;
using Elravo.Tools.StaticUtils;
using TypeInfo = Elravo.Tools.StaticUtils.TypeInfo;

namespace Elravo.ModelFramework.VersionConversion
{
    /// <summary>Passes of a load in which converters work (spellings of one pass share a value).</summary>
    [Flags]
    public enum ConversionPasses
    {
        None = 0,
        FieldConversion = 1,
        PostConvert = 2, PostVersionConversion = 2, PostChildConstructors = 2, PostFactory = 2, Finalize = 2,
        Custodian = 4, CustodianPass = 4, CustodianConvert = 4, CustodianConversion = 4,
        All = FieldConversion | PostConvert | Custodian
    }

    /// <summary>Upgrades stored models of the types named by [VersionConverter] from one version to a later one.</summary>
    public interface IVersionConverter
    {
        int GetFromVersion(TypeInfo aTypeInfo);
        int GetToVersion(TypeInfo aTypeInfo);
        /// <summary>Highest save-file version the converter applies to.</summary>
        int MaxFromSaveFileVersion { get; }
        /// <summary>Type the stored object is built as (backward converters: a ConversionModelDummy); null = the stored type.</summary>
        TypeInfo TargetType { get; }
        ConversionPasses PerformedPasses { get; }
        ConverterContext.Contexts SerializationContexts { get; }
        bool IsPersistencyRelevant { get; }
        /// <summary>True: only the named type itself, not types derived from it.</summary>
        bool ExactFosterlingTypeMatch { get; }
        bool ReadOnly { get; }
        /// <summary>Field pass: aTo is the stored property bag of the next version.</summary>
        List<IConverterLogEntryAction> Convert(BaseModel aModel, PropertyContainer aFromPropertyContainer, PropertyContainer aToPropertyContainer);
        /// <summary>After all models of the load exist and their references resolve.</summary>
        List<IConverterLogEntryAction> PostConvert(BaseModel aModel);
        /// <summary>With custodians active (CustodianState VersionConversion).</summary>
        List<IConverterLogEntryAction> CustodianConvert(BaseModel aModel);
        /// <summary>End of the load: forget what was cached for the other passes.</summary>
        void ClearCache();
    }

    /// <summary>Binds a converter to a model type (a class, base class or interface).</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class VersionConverterAttribute : Attribute
    {
        public VersionConverterAttribute(Type aType)
        {
            Type = aType;
        }

        public Type Type { get; private set; }
    }

    /// <summary>Binds a converter to a stored type key ("0:Assembly:Namespace::Name") whose class no longer exists.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class VersionConverterBackwardAttribute : Attribute
    {
        public VersionConverterBackwardAttribute(string aTypeKey)
        {
            TypeKey = aTypeKey;
        }

        public string TypeKey { get; private set; }
    }

    #region log actions

    /// <summary>One line of the conversion log.</summary>
    public interface IConverterLogEntryAction
    {
        string ToString();
    }

    public class ConverterLogEntryAction : IConverterLogEntryAction
    {
        private readonly string mMessage;

        public ConverterLogEntryAction(string aMessage)
        {
            mMessage = aMessage;
        }

        public override string ToString()
        {
            return mMessage;
        }
    }

    public abstract class PropertyConverterLogEntryActionBase : IConverterLogEntryAction
    {
        protected PropertyConverterLogEntryActionBase(string aPropertyName)
        {
            PropertyName = aPropertyName;
        }

        public string PropertyName { get; private set; }

        public override string ToString()
        {
            return "Property " + PropertyName + ":";
        }
    }

    public class InitializeAddedPropertyAction : PropertyConverterLogEntryActionBase
    {
        public InitializeAddedPropertyAction(string aPropertyName)
            : base(aPropertyName)
        {
        }

        public override string ToString()
        {
            return base.ToString() + " initialized;";
        }
    }

    #endregion

    /// <summary>Converter driven by a list of property instructions, applied to the stored property bag (field pass) and, for Custodian instructions, to the model (custodian pass).</summary>
    public abstract class DefaultVersionConverter : IVersionConverter
    {
        private readonly List<Instruction> mInstructions = new List<Instruction>();

        /// <summary>What an instruction does; spellings of one action share a value.</summary>
        public enum InstructionType
        {
            Add = 0, Create = 0, Pull = 0,
            Remove = 1, Delete = 1, Remove_Property = 1, RemoveObsolete = 1,
            Rename = 2, ChangeName = 2,
            SetValue = 3,
            Change = 4,
            ChangeDictKey = 5,
            Custodian = 6,
            CloneTargetPropertyToSourcePropertyAndIndex = 7
        }

        public class Instruction
        {
            public Instruction(string aPropertyName, InstructionType aType)
            {
                PropertyName = aPropertyName;
                Type = aType;
            }

            public string PropertyName { get; private set; }
            public InstructionType Type { get; private set; }
            public object Value { get; set; }
            public string TargetPropertyName { get; set; }
            public object MatchedValue { get; set; }
            public object Key { get; set; }
            public object TargetKey { get; set; }
        }

        protected List<Instruction> Instructions
        {
            get { return mInstructions; }
        }

        /// <summary>The aTo of the running Convert.</summary>
        protected PropertyContainer ToPropertyContainer { get; private set; }

        public abstract int GetFromVersion(TypeInfo aTypeInfo);
        public abstract int GetToVersion(TypeInfo aTypeInfo);
        public abstract TypeInfo TargetType { get; }

        public virtual int MaxFromSaveFileVersion
        {
            get { return int.MaxValue; }
        }

        public virtual ConversionPasses PerformedPasses
        {
            get { return ConversionPasses.FieldConversion | (mInstructions.Any(aI => aI.Type == InstructionType.Custodian) ? ConversionPasses.Custodian : ConversionPasses.None); }
        }

        public virtual ConverterContext.Contexts SerializationContexts
        {
            get { return ConverterContext.Contexts.All; }
        }

        public virtual bool IsPersistencyRelevant
        {
            get { return true; }
        }

        public virtual bool ExactFosterlingTypeMatch
        {
            get { return true; }
        }

        public virtual bool ReadOnly
        {
            get { return false; }
        }

        /// <summary>Copies aFrom to aTo, then applies the instructions to aTo.</summary>
        public virtual List<IConverterLogEntryAction> Convert(BaseModel aModel, PropertyContainer aFromPropertyContainer, PropertyContainer aToPropertyContainer)
        {
            ToPropertyContainer = aToPropertyContainer;
            List<IConverterLogEntryAction> vLog = new List<IConverterLogEntryAction>();
            if (!ReferenceEquals(aFromPropertyContainer, aToPropertyContainer))
            {
                aToPropertyContainer.CopyFrom(aFromPropertyContainer);
            }
            IDictionary<string, PropertyWrapper> vProperties = aToPropertyContainer.Properties;
            foreach (Instruction vInstruction in mInstructions)
            {
                string vName = vInstruction.PropertyName;
                vProperties.TryGetValue(vName, out PropertyWrapper vWrapper);
                switch (vInstruction.Type)
                {
                    case InstructionType.Add:
                        if (vInstruction.Value != null && vWrapper == null)
                        {
                            vProperties[vName] = new PropertyWrapper { Name = vName, Value = vInstruction.Value };
                        }
                        vLog.Add(new ConverterLogEntryAction(vName + " added;"));
                        break;
                    case InstructionType.Remove:
                        if (vProperties.Remove(vName))
                        {
                            vLog.Add(new ConverterLogEntryAction(vName + " removed;"));
                        }
                        break;
                    case InstructionType.Rename:
                        if (vWrapper != null && !string.IsNullOrEmpty(vInstruction.TargetPropertyName))
                        {
                            vProperties.Remove(vName);
                            vProperties[vInstruction.TargetPropertyName] = new PropertyWrapper { Name = vInstruction.TargetPropertyName, Value = vWrapper.Value };
                            vLog.Add(new ConverterLogEntryAction(vName + " renamed to " + vInstruction.TargetPropertyName + ";"));
                        }
                        break;
                    case InstructionType.SetValue:
                        vProperties[vName] = new PropertyWrapper { Name = vName, Value = vInstruction.Value };
                        vLog.Add(new ConverterLogEntryAction(vName + " set to " + vInstruction.Value + ";"));
                        break;
                    case InstructionType.Change:
                        if (vWrapper != null && (vInstruction.MatchedValue == null || Equals(vWrapper.Value, vInstruction.MatchedValue)))
                        {
                            vWrapper.Value = vInstruction.Value;
                            vLog.Add(new ConverterLogEntryAction(vName + " changed to " + vInstruction.Value + ";"));
                        }
                        break;
                    case InstructionType.ChangeDictKey:
                        if (vWrapper != null && vWrapper.Value is List<ProxyEntry> vEntries)
                        {
                            foreach (ProxyEntry vEntry in vEntries.Where(aE => Equals(aE.Key.ProxyValue, vInstruction.Key)))
                            {
                                vEntry.Key.ProxyValue = vInstruction.TargetKey;
                                vLog.Add(new ConverterLogEntryAction(vName + " key " + vInstruction.Key + " renamed to " + vInstruction.TargetKey + ";"));
                            }
                        }
                        break;
                    case InstructionType.CloneTargetPropertyToSourcePropertyAndIndex:
                        vLog.Add(new ConverterLogEntryAction(vName + " kept;"));
                        break;
                }
            }
            return vLog;
        }

        public virtual List<IConverterLogEntryAction> PostConvert(BaseModel aModel)
        {
            return new List<IConverterLogEntryAction>();
        }

        /// <summary>Assigns the Value of every Custodian instruction through the model's property setter.</summary>
        public virtual List<IConverterLogEntryAction> CustodianConvert(BaseModel aModel)
        {
            List<IConverterLogEntryAction> vLog = new List<IConverterLogEntryAction>();
            foreach (Instruction vInstruction in mInstructions.Where(aI => aI.Type == InstructionType.Custodian))
            {
                PropertyInfo vProperty = aModel.GetType().GetProperty(vInstruction.PropertyName, BindingFlags.Public | BindingFlags.Instance);
                if (vProperty != null && vProperty.CanWrite && (vInstruction.Value != null || !vProperty.PropertyType.IsValueType))
                {
                    vProperty.SetValue(aModel, vInstruction.Value);
                    vLog.Add(new ConverterLogEntryAction(vInstruction.PropertyName + " set to " + vInstruction.Value + ";"));
                }
            }
            return vLog;
        }

        public virtual void ClearCache()
        {
            ToPropertyContainer = null;
        }

        /// <summary>Stored value of the entry aKey of the dictionary property aDictProperty, or null.</summary>
        protected ProxyConversionInfo GetDictValueInfo(BaseModel aModel, PropertyContainer aContainer, string aDictProperty, object aKey)
        {
            if (aContainer.Properties.TryGetValue(aDictProperty, out PropertyWrapper vWrapper) && vWrapper.Value is List<ProxyEntry> vEntries)
            {
                return vEntries.FirstOrDefault(aE => Equals(aE.Key.ProxyValue, aKey) || (aE.Key.ProxyValue != null && aKey != null && aE.Key.ProxyValue.ToString() == aKey.ToString()))?.Value;
            }
            return null;
        }
    }

    /// <summary>Drops an owned model property; the stored owned model is not built.</summary>
    public abstract class RemoveOwnedModelConverter : DefaultVersionConverter
    {
        private readonly string mOwnedPropertyName;

        protected RemoveOwnedModelConverter(string aOwnedPropertyName)
        {
            mOwnedPropertyName = aOwnedPropertyName;
            Instructions.Add(new Instruction(aOwnedPropertyName, InstructionType.Remove));
        }

        public override TypeInfo TargetType
        {
            get { return null; }
        }

        public override List<IConverterLogEntryAction> Convert(BaseModel aModel, PropertyContainer aFromPropertyContainer, PropertyContainer aToPropertyContainer)
        {
            if (aFromPropertyContainer.Proxy.TryGetProxyInfos(aModel, mOwnedPropertyName, out List<ProxyConversionInfo> vInfos))
            {
                aToPropertyContainer.DiscardedModels.AddRange(vInfos.Where(aI => aI.ProxyValue is Guid).Select(aI => (Guid)aI.ProxyValue));
            }
            return base.Convert(aModel, aFromPropertyContainer, aToPropertyContainer);
        }
    }

    /// <summary>Runs in the custodian pass on every load of matching models, whatever their version (limited by MaxFromSaveFileVersion).</summary>
    public abstract class PostLoadStandardVersionConverter : IVersionConverter
    {
        public virtual int GetFromVersion(TypeInfo aTypeInfo)
        {
            return 0;
        }

        public virtual int GetToVersion(TypeInfo aTypeInfo)
        {
            return aTypeInfo.Version;
        }

        public virtual int MaxFromSaveFileVersion
        {
            get { return int.MaxValue; }
        }

        public virtual TypeInfo TargetType
        {
            get { return null; }
        }

        public virtual ConversionPasses PerformedPasses
        {
            get { return ConversionPasses.Custodian; }
        }

        public virtual ConverterContext.Contexts SerializationContexts
        {
            get { return ConverterContext.Contexts.All; }
        }

        public virtual bool IsPersistencyRelevant
        {
            get { return false; }
        }

        public virtual bool ExactFosterlingTypeMatch
        {
            get { return true; }
        }

        public virtual bool ReadOnly
        {
            get { return false; }
        }

        public virtual List<IConverterLogEntryAction> Convert(BaseModel aModel, PropertyContainer aFromPropertyContainer, PropertyContainer aToPropertyContainer)
        {
            return new List<IConverterLogEntryAction>();
        }

        public virtual List<IConverterLogEntryAction> PostConvert(BaseModel aModel)
        {
            return new List<IConverterLogEntryAction>();
        }

        public virtual List<IConverterLogEntryAction> CustodianConvert(BaseModel aModel)
        {
            return new List<IConverterLogEntryAction>();
        }

        public virtual void ClearCache()
        {
        }
    }

    /// <summary>Stand-in instance for a stored object whose class no longer exists; discarded after the load.</summary>
    public abstract class ConversionModelDummy : BaseModel
    {
    }
}
