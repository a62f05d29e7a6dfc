// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Elravo.ModelFramework.Custodian
{
    /// <summary>Registers a custodian for a model type or interface.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class CustodianAttribute : Attribute
    {
        public CustodianAttribute(Type aTargetType)
        {
            TargetType = aTargetType;
        }

        public Type TargetType { get; private set; }
    }

    public interface ICustodianSettingValue
    {
        CustodianResult SettingValue<TValueType>(INotifyPropertyChanged aTargetObject, string aPropertyName, string aParentPropertyName, TValueType aOldValue, ref TValueType aNewValue, CustodianPropertyFlag aFlags);
    }

    public interface ICustodianSetValue
    {
        void SetValue<TValueType>(INotifyPropertyChanged aTargetObject, string aPropertyName, string aParentPropertyName, TValueType aOldValue, TValueType aNewValue, CustodianPropertyFlag aFlags);
    }

    public interface ICustodianAddElement
    {
        void AddElement<TElementType>(object aTargetObject, string aPropertyName, string aParentPropertyName, IList<TElementType> aCollection, TElementType aValue, int aIndex, CustodianListCollectionFlag aFlags);
    }

    public interface ICustodianRemovingElement
    {
        CustodianResult RemovingElement<TElementType>(object aTargetObject, string aPropertyName, string aParentPropertyName, IList<TElementType> aCollection, TElementType aValue, int aIndex, CustodianListCollectionFlag aFlags);
    }

    public interface ICustodianRemoveElement
    {
        void RemoveElement<TElementType>(object aTargetObject, string aPropertyName, string aParentPropertyName, IList<TElementType> aCollection, TElementType aValue, int aIndex, CustodianListCollectionFlag aFlags);
    }

    public interface ICustodianSetElement
    {
        void SetElement<TElementType>(object aTargetObject, string aPropertyName, string aParentPropertyName, IList<TElementType> aCollection, TElementType aOldValue, TElementType aNewValue, int aIndex, CustodianListCollectionFlag aFlags);
    }

    public interface ICustodianAddDictEntry
    {
        void AddDictEntry<TKey, TValue>(object aTargetObject, string aPropertyName, string aParentPropertyName, IDictionary<TKey, TValue> aDict, TKey aKey, TValue aValue, CustodianDictionaryFlag aFlags);
    }

    public interface ICustodianRemoveDictEntry
    {
        void RemoveDictEntry<TKey, TValue>(object aTargetObject, string aPropertyName, string aParentPropertyName, IDictionary<TKey, TValue> aDict, TKey aKey, TValue aValue, CustodianDictionaryFlag aFlags);
    }

    public interface ICustodianSetDictEntry
    {
        void SetDictEntry<TKey, TValue>(object aTargetObject, string aPropertyName, string aParentPropertyName, IDictionary<TKey, TValue> aDict, TKey aKey, TValue aOldValue, TValue aNewValue, CustodianDictionaryFlag aFlags);
    }

    public interface ICustodianCreateCandidate
    {
        void CreateCandidate(object aTargetObject, IModelBase aParent);
    }

    public interface ICustodianActivateModel
    {
        void ActivateModel(object aTargetObject);
    }

    public interface ICustodianResolveSensitiveModelReferences
    {
        void ResolveSensitiveModelReferences(object aTargetObject);
    }

    /// <summary>Multi-language text whose localized flag is set through the custodians.</summary>
    public interface ICustodianMultiLanguageText
    {
        bool IsLocalized { get; set; }
    }

    /// <summary>A recorded change that the order manager can undo and redo.</summary>
    public interface IChangeRecord
    {
        void Undo();
        void Redo();
    }

    /// <summary>Objection of a custodian to a change; the change is not made.</summary>
    public class CustodianObjectionException : Exception
    {
        public CustodianObjectionException(string aMessage)
            : base(aMessage)
        {
        }

        public string MessageLid { get; set; }
        public string[] MessageFormatParams { get; set; }
        public bool IsFatal { get; set; }
    }
}
