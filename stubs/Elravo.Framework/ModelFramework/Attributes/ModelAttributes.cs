// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Reflection;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Serialization;

namespace Elravo.ModelFramework.Attributes
{
    /// <summary>Property not persisted.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class TransientModelPropertyAttribute : Attribute
    {
    }

    /// <summary>Model class not persisted.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TransientModelAttribute : Attribute
    {
    }

    /// <summary>Class or property exposed to the scripting API, under Name if given.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public sealed class ApiExposedPropertyAttribute : Attribute
    {
        public ApiExposedPropertyAttribute()
        {
        }

        public ApiExposedPropertyAttribute(string aName, bool ignoreSet = false)
        {
            Name = aName;
            IgnoreSet = ignoreSet;
        }

        public string Name { get; private set; }
        public bool IgnoreSet { get; private set; }
        public bool ReadOnly { get; set; }
        public bool HasAlpha { get; set; }

        /// <summary>Comma-separated properties of the class not exposed.</summary>
        public string HiddenProperties { get; set; }
    }

    /// <summary>Text property stored per language in the model's LocalizedStrings.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class LocalizedStringModelPropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class MutableModelPropertyAttribute : Attribute
    {
    }

    /// <summary>Property computed from others (not persisted, no undo).</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class CalculatedModelPropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ModelPropertyReadOnlyInTemporaryStateAttribute : Attribute
    {
    }

    /// <summary>Prefix of the generated optional technical names of the class.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class HasOptTechnicalNameAttribute : Attribute
    {
        public HasOptTechnicalNameAttribute(string aPrefix)
        {
            Prefix = aPrefix;
        }

        public string Prefix { get; private set; }
    }

    /// <summary>A custodian called for the value held in the property (by type, or by type key "0:Assembly:Namespace::Type").</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public sealed class AttachedCustodianAttribute : Attribute
    {
        public AttachedCustodianAttribute(Type aCustodianType)
        {
            CustodianType = aCustodianType;
        }

        public AttachedCustodianAttribute(string aTypeIdentifier)
        {
            TypeIdentifier = aTypeIdentifier;
        }

        public Type CustodianType { get; private set; }
        public string TypeIdentifier { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DictCustodianFlagsAttribute : Attribute
    {
        public DictCustodianFlagsAttribute(CustodianDictionaryFlag aFlags)
        {
            Flags = aFlags;
        }

        public CustodianDictionaryFlag Flags { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ListCustodianFlagsAttribute : Attribute
    {
        public ListCustodianFlagsAttribute(CustodianListCollectionFlag aFlags)
        {
            Flags = aFlags;
        }

        public CustodianListCollectionFlag Flags { get; private set; }
    }

    /// <summary>The property of the parent whose collection holds instances of the class.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ParentCollectionAttribute : Attribute
    {
        public ParentCollectionAttribute(string aPropertyName)
        {
            PropertyName = aPropertyName;
        }

        public string PropertyName { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class OmitMacroOrderCreationAttribute : Attribute
    {
    }

    /// <summary>The display name is given by the application, not edited by the user.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisplayNameByApplicationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ObservableListConverterAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NullConverterAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class TextRepositorySetupConverterBindingAttribute : Attribute
    {
    }

    /// <summary>The serialization contexts in which the property is written.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ModelPropertySerializationContextsAttribute : Attribute
    {
        public ModelPropertySerializationContextsAttribute(ConverterContext.Contexts aContexts)
        {
            Contexts = aContexts;
        }

        public ConverterContext.Contexts Contexts { get; private set; }
    }

    /// <summary>Converter (an IModelDependencyConstraintValueConverter) of the constraint values of the dependency property.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ModelDependencyConstraintValueConverterAttribute : Attribute
    {
        public ModelDependencyConstraintValueConverterAttribute(Type aConverterType)
        {
            ConverterType = aConverterType;
        }

        public Type ConverterType { get; private set; }
    }

    /// <summary>Type key ("0:Assembly:Namespace::Type") under which the class was stored before.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PreviousIdentifierAttribute : Attribute
    {
        public PreviousIdentifierAttribute(string aIdentifier)
        {
            Identifier = aIdentifier;
        }

        public string Identifier { get; private set; }
    }

    /// <summary>Type key of the class in files, instead of the one derived from its name.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TypeIdAttribute : Attribute
    {
        public TypeIdAttribute(string aId)
        {
            Id = aId;
        }

        public string Id { get; private set; }
    }

    public static class AttributeUtils
    {
        /// <summary>The first attribute T on aMember (inherited ones included), or null.</summary>
        public static T GetAttribute<T>(MemberInfo aMember) where T : Attribute
        {
            return aMember == null ? null : (T)Attribute.GetCustomAttribute(aMember, typeof(T), true);
        }
    }
}
