// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Elravo.ModelFramework.Attributes;

namespace Elravo.ModelFramework.ReferencingCache
{
    public enum CacheAccessScope
    {
        Project
    }

    public enum ReferencingCacheType
    {
        FULL
    }

    public enum ProviderTypes
    {
        Option
    }

    /// <summary>The property's model references count in referencing context Index; with TrackedType only references of that type inside the value do.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class TrackedModelReferenceAttribute : Attribute
    {
        public TrackedModelReferenceAttribute(int aIndex)
        {
            Index = aIndex;
        }

        public int Index { get; private set; }
        public Type TrackedType { get; set; }
    }

    /// <summary>Finds the models whose persistent properties reference a model (model references, dependencies, references in collections).</summary>
    public static class ReferencingCacheManager
    {
        private const int cAnyContext = -1;
        private const int cMaxDepth = 3;
        private static readonly Dictionary<Type, List<KeyValuePair<PropertyInfo, TrackedModelReferenceAttribute>>> sProperties = new Dictionary<Type, List<KeyValuePair<PropertyInfo, TrackedModelReferenceAttribute>>>();
        private static readonly Dictionary<Type, PropertyInfo> sReferenceIds = new Dictionary<Type, PropertyInfo>();

        public static IEnumerable<ulong> GetReferencingModelGuids(BaseModel aModel)
        {
            return Find(aModel, cAnyContext);
        }

        /// <summary>Only the properties tracked in referencing context aContext.</summary>
        public static IEnumerable<ulong> GetReferencingModelGuids(BaseModel aModel, int aContext)
        {
            return Find(aModel, aContext);
        }

        public static IEnumerable<ulong> GetReferencingModelGuids(BaseModel aModel, ProviderTypes aProvider)
        {
            return Find(aModel, cAnyContext);
        }

        public static IEnumerable<ulong> GetReferencingModelGuids(BaseModel aModel, ReferencingCacheType aType)
        {
            return Find(aModel, cAnyContext);
        }

        public static IEnumerable<ulong> GetReferencingModelGuids(BaseModel aModel, CacheAccessScope aScope)
        {
            return Find(aModel, cAnyContext);
        }

        private static IEnumerable<ulong> Find(BaseModel aModel, int aContext)
        {
            List<ulong> result = new List<ulong>();
            if (aModel == null || aModel.Id == 0)
            {
                return result;
            }
            foreach (BaseModel model in ModelRepository.Instance.GetModels<BaseModel>().ToList())
            {
                if (model == aModel)
                {
                    continue;
                }
                foreach (KeyValuePair<PropertyInfo, TrackedModelReferenceAttribute> property in GetProperties(model.GetType()))
                {
                    if (aContext != cAnyContext && (property.Value == null || property.Value.Index != aContext))
                    {
                        continue;
                    }
                    object value;
                    try
                    {
                        value = property.Key.GetValue(model, null);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    if (Refers(value, aModel.Id, aContext == cAnyContext ? null : property.Value.TrackedType, 0))
                    {
                        result.Add(model.Id);
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>True if aValue is, or holds in its keys, values or elements, a model reference to aId.</summary>
        private static bool Refers(object aValue, ulong aId, Type aTrackedType, int aDepth)
        {
            if (aValue == null || aValue is string || aValue is BaseModel || aDepth > cMaxDepth)
            {
                return false;
            }
            PropertyInfo id = GetReferenceId(aValue.GetType());
            if (id != null)
            {
                return (aTrackedType == null || aTrackedType.IsInstanceOfType(aValue)) && (ulong)id.GetValue(aValue, null) == aId;
            }
            IDictionary dictionary = aValue as IDictionary;
            if (dictionary != null)
            {
                return dictionary.Keys.Cast<object>().Concat(dictionary.Values.Cast<object>()).ToList().Any(v => Refers(v, aId, aTrackedType, aDepth + 1));
            }
            IEnumerable items = aValue as IEnumerable;
            if (items == null)
            {
                return false;
            }
            foreach (object item in items.Cast<object>().ToList())
            {
                object element = item;
                if (item != null && item.GetType().IsGenericType && item.GetType().GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
                {
                    element = new[] { item.GetType().GetProperty("Key").GetValue(item, null), item.GetType().GetProperty("Value").GetValue(item, null) };
                }
                if (Refers(element, aId, aTrackedType, aDepth + 1))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>The Id property of a ModelReference type, null for other types.</summary>
        private static PropertyInfo GetReferenceId(Type aType)
        {
            lock (sReferenceIds)
            {
                PropertyInfo id;
                if (!sReferenceIds.TryGetValue(aType, out id))
                {
                    for (Type type = aType; type != null && id == null; type = type.BaseType)
                    {
                        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(ModelReference<>))
                        {
                            id = type.GetProperty("Id");
                        }
                    }
                    sReferenceIds[aType] = id;
                }
                return id;
            }
        }

        /// <summary>The persistent properties of a model type that may hold references, with their tracking attribute.</summary>
        private static List<KeyValuePair<PropertyInfo, TrackedModelReferenceAttribute>> GetProperties(Type aType)
        {
            lock (sProperties)
            {
                List<KeyValuePair<PropertyInfo, TrackedModelReferenceAttribute>> properties;
                if (!sProperties.TryGetValue(aType, out properties))
                {
                    properties = aType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                        .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && !p.PropertyType.IsPrimitive && !p.PropertyType.IsEnum
                            && p.PropertyType != typeof(string) && !typeof(BaseModel).IsAssignableFrom(p.PropertyType)
                            && !Attribute.IsDefined(p, typeof(TransientModelPropertyAttribute), true) && !Attribute.IsDefined(p, typeof(CalculatedModelPropertyAttribute), true))
                        .Select(p => new KeyValuePair<PropertyInfo, TrackedModelReferenceAttribute>(p, AttributeUtils.GetAttribute<TrackedModelReferenceAttribute>(p)))
                        .ToList();
                    sProperties[aType] = properties;
                }
                return properties;
            }
        }
    }
}
