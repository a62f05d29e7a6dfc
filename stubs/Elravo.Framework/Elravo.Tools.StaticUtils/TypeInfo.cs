// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Elravo.Tools.StaticUtils
{
    /// <summary>Cached description of a model type: properties, version, type key.</summary>
    public sealed class TypeInfo
    {
        private readonly Lazy<PropertyInfo[]> mPropertyInfos;
        private readonly Lazy<List<string>> mPropertyNames;
        private readonly Lazy<int> mVersion;
        private int? mLoadedVersion;

        internal TypeInfo(Type aType)
        {
            DotNetType = aType;
            TypeKey = "0:" + aType.Assembly.GetName().Name + ":" + aType.Namespace + "::" + aType.Name;
            mPropertyInfos = new Lazy<PropertyInfo[]>(() => OrderedProperties(aType).ToArray());
            mPropertyNames = new Lazy<List<string>>(() => mPropertyInfos.Value.Select(aP => aP.Name).ToList());
            mVersion = new Lazy<int>(() => ((VersionAttribute)Attribute.GetCustomAttribute(aType, typeof(VersionAttribute), true))?.Version ?? 1);
        }

        public Type DotNetType { get; private set; }

        /// <summary>Current version ([Version], default 1).</summary>
        public int Version
        {
            get { return mVersion.Value; }
        }

        /// <summary>Version of the type in the file being loaded; the current version otherwise.</summary>
        public int LoadedVersion
        {
            get { return mLoadedVersion ?? Version; }
            set { mLoadedVersion = value; }
        }

        /// <summary>"0:Assembly:Namespace::Name".</summary>
        public string TypeKey { get; private set; }

        public List<string> PropertyNames
        {
            get { return mPropertyNames.Value; }
        }

        public IEnumerable<PropertyInfo> PropertyInfos
        {
            get { return mPropertyInfos.Value; }
        }

        public PropertyInfo GetPropertyInfo(string aPropertyName)
        {
            PropertyInfo vProperty = mPropertyInfos.Value.FirstOrDefault(aP => aP.Name == aPropertyName);
            if (vProperty == null)
            {
                throw new TypeInfoManager.PropertyDoesNotExistException(DotNetType, aPropertyName);
            }
            return vProperty;
        }

        /// <summary>Public instance properties, base class first, each name once (the most derived declaration).</summary>
        private static IEnumerable<PropertyInfo> OrderedProperties(Type aType)
        {
            List<Type> vChain = new List<Type>();
            for (Type vType = aType; vType != null; vType = vType.BaseType)
            {
                vChain.Insert(0, vType);
            }
            List<PropertyInfo> vResult = new List<PropertyInfo>();
            foreach (Type vType in vChain)
            {
                foreach (PropertyInfo vProperty in vType.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(aP => aP.GetIndexParameters().Length == 0))
                {
                    int vIndex = vResult.FindIndex(aP => aP.Name == vProperty.Name);
                    if (vIndex >= 0)
                    {
                        vResult[vIndex] = vProperty;
                    }
                    else
                    {
                        vResult.Add(vProperty);
                    }
                }
            }
            return vResult;
        }

        public override string ToString()
        {
            return DotNetType.FullName;
        }
    }

    public static class TypeInfoManager
    {
        private static readonly ConcurrentDictionary<Type, TypeInfo> sTypeInfos = new ConcurrentDictionary<Type, TypeInfo>();
        private static readonly ConcurrentDictionary<string, Type> sTypeKeys = new ConcurrentDictionary<string, Type>();

        public static TypeInfo GetTypeInfo(Type aType)
        {
            return aType == null ? null : sTypeInfos.GetOrAdd(aType, aT => new TypeInfo(aT));
        }

        /// <summary>Type named by a key "0:Assembly:Namespace::Name" (or a full type name), searched in the loaded assemblies.</summary>
        internal static Type ResolveTypeKey(string aTypeKey)
        {
            if (string.IsNullOrEmpty(aTypeKey))
            {
                return null;
            }
            Type vFound;
            if (sTypeKeys.TryGetValue(aTypeKey, out vFound))
            {
                return vFound;
            }
            string[] vParts = aTypeKey.Split(new[] { "::" }, StringSplitOptions.None);
            string vName = vParts[vParts.Length - 1];
            string vNamespace = vParts.Length > 1 ? vParts[0].Substring(vParts[0].LastIndexOf(':') + 1) : null;
            string vFullName = string.IsNullOrEmpty(vNamespace) ? vName : vNamespace + "." + vName;
            Type[] vTypes = AppDomain.CurrentDomain.GetAssemblies().SelectMany(GeneralUtils.GetLoadableTypes).ToArray();
            vFound = vTypes.FirstOrDefault(aT => aT.FullName == vFullName) ?? vTypes.FirstOrDefault(aT => aT.Name == vName && !aT.IsNested);
            if (vFound != null)
            {
                sTypeKeys[aTypeKey] = vFound;
            }
            return vFound;
        }

        public class PropertyDoesNotExistException : Exception
        {
            public PropertyDoesNotExistException(Type aType, string aPropertyName)
                : base(string.Format("Property {0} does not exist on {1}", aPropertyName, aType))
            {
            }
        }
    }

    /// <summary>Version of a model class.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class VersionAttribute : Attribute
    {
        public VersionAttribute(int aVersion)
        {
            Version = aVersion;
        }

        public int Version { get; private set; }
    }
}
