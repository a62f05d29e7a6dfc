// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using Elravo.ModelFramework.Serialization;

namespace Elravo.ModelFramework.VersionConversion
{
    /// <summary>Stored properties of one model: scalars as values; models, model references, lists and dictionaries as ProxyConversionInfo (lists: List of them; dictionaries: List of ProxyEntry).</summary>
    public class PropertyContainer
    {
        private readonly Dictionary<string, PropertyWrapper> mProperties = new Dictionary<string, PropertyWrapper>();

        public PropertyContainer()
        {
            Proxy = new ProxyInfo(this);
            DiscardedModels = new List<Guid>();
        }

        public IDictionary<string, PropertyWrapper> Properties
        {
            get { return mProperties; }
        }

        /// <summary>Reference and dictionary-entry view of the properties.</summary>
        public ProxyInfo Proxy { get; private set; }

        /// <summary>Stored owned models a converter dropped with their property (not built).</summary>
        public List<Guid> DiscardedModels { get; private set; }

        /// <summary>Deep copy of aOther's properties (proxy infos are copied, so changes to this container stay here).</summary>
        public void CopyFrom(PropertyContainer aOther)
        {
            mProperties.Clear();
            foreach (PropertyWrapper vWrapper in aOther.mProperties.Values)
            {
                mProperties[vWrapper.Name] = new PropertyWrapper { Name = vWrapper.Name, Value = CopyValue(vWrapper.Value) };
            }
            DiscardedModels.AddRange(aOther.DiscardedModels.Except(DiscardedModels).ToList());
        }

        public PropertyContainer Clone()
        {
            PropertyContainer vClone = new PropertyContainer();
            vClone.CopyFrom(this);
            return vClone;
        }

        internal static object CopyValue(object aValue)
        {
            if (aValue is ProxyConversionInfo vInfo)
            {
                return vInfo.Clone();
            }
            if (aValue is List<ProxyConversionInfo> vList)
            {
                return vList.Select(aI => aI?.Clone()).ToList();
            }
            if (aValue is List<ProxyEntry> vEntries)
            {
                return vEntries.Select(aE => new ProxyEntry(aE.Key.Clone(), aE.Value?.Clone())).ToList();
            }
            return aValue;
        }
    }

    public class PropertyWrapper
    {
        public string Name { get; set; }
        public object Value { get; set; }

        public override string ToString()
        {
            return Name + "=" + Value;
        }
    }
}

namespace Elravo.ModelFramework.Serialization
{
    using Elravo.ModelFramework.VersionConversion;

    /// <summary>A stored value that is (or holds) a reference: ProxyValue is the Guid of a stored model, or the value itself (dictionary keys and values, ids).</summary>
    public class ProxyConversionInfo
    {
        public ProxyConversionInfo(object aProxyValue, Type aValueType = null)
        {
            ProxyValue = aProxyValue;
            ValueType = aValueType;
        }

        public object ProxyValue { get; set; }

        /// <summary>Runtime type the stored value is rebuilt as (a model type, ModelReference&lt;T&gt;, ...); null for plain values.</summary>
        public Type ValueType { get; set; }

        public ProxyConversionInfo Clone()
        {
            return new ProxyConversionInfo(ProxyValue, ValueType);
        }

        public override string ToString()
        {
            return Convert.ToString(ProxyValue);
        }
    }

    /// <summary>One stored dictionary entry.</summary>
    public class ProxyEntry
    {
        public ProxyEntry(ProxyConversionInfo aKey, ProxyConversionInfo aValue)
        {
            Key = aKey;
            Value = aValue;
        }

        public ProxyConversionInfo Key { get; private set; }
        public ProxyConversionInfo Value { get; private set; }
    }

    /// <summary>Reference view of a PropertyContainer. "Id" answers the model's runtime id.</summary>
    public class ProxyInfo
    {
        private readonly PropertyContainer mContainer;

        internal ProxyInfo(PropertyContainer aContainer)
        {
            mContainer = aContainer;
        }

        /// <summary>Infos of a property: one per referenced model (a list property: one per element); "$P.Key{i}$"/"$P.Val{i}$" name dictionary entries.</summary>
        public bool TryGetProxyInfos(BaseModel aModel, string aProperty, out List<ProxyConversionInfo> aInfos)
        {
            aInfos = null;
            if (aProperty == "Id" && aModel != null && !mContainer.Properties.ContainsKey("Id"))
            {
                aInfos = new List<ProxyConversionInfo> { new ProxyConversionInfo(aModel.Id) };
                return true;
            }
            if (aProperty.StartsWith("$") && aProperty.EndsWith("$"))
            {
                ProxyConversionInfo vEntryInfo = GetEntryInfo(aProperty.Substring(1, aProperty.Length - 2));
                if (vEntryInfo != null)
                {
                    aInfos = new List<ProxyConversionInfo> { vEntryInfo };
                }
                return aInfos != null;
            }
            if (!mContainer.Properties.TryGetValue(aProperty, out PropertyWrapper vWrapper))
            {
                return false;
            }
            if (vWrapper.Value is ProxyConversionInfo vInfo)
            {
                aInfos = new List<ProxyConversionInfo> { vInfo };
            }
            else if (vWrapper.Value is List<ProxyConversionInfo> vList)
            {
                aInfos = vList.Where(aI => aI != null).ToList();
            }
            return aInfos != null;
        }

        /// <summary>Infos named by aPattern ("${0}.Key{1}$"): {0} = aProperty, {1} = 0, 1, 2 ... while present.</summary>
        public IEnumerable<ProxyConversionInfo> GetProxyInfoIterator(BaseModel aModel, string aPattern, string aProperty)
        {
            for (int i = 0; ; i++)
            {
                if (!TryGetProxyInfos(aModel, string.Format(aPattern, aProperty, i), out List<ProxyConversionInfo> vInfos))
                {
                    yield break;
                }
                foreach (ProxyConversionInfo vInfo in vInfos)
                {
                    yield return vInfo;
                }
            }
        }

        /// <summary>"P.Key3" / "P.Val3" -> key or value info of the 4th entry of dictionary P.</summary>
        private ProxyConversionInfo GetEntryInfo(string aName)
        {
            int vDot = aName.LastIndexOf('.');
            if (vDot < 0 || aName.Length < vDot + 4)
            {
                return null;
            }
            string vPart = aName.Substring(vDot + 1, 3);
            if (!int.TryParse(aName.Substring(vDot + 4), out int vIndex) || !mContainer.Properties.TryGetValue(aName.Substring(0, vDot), out PropertyWrapper vWrapper))
            {
                return null;
            }
            List<ProxyEntry> vEntries = vWrapper.Value as List<ProxyEntry>;
            if (vEntries == null || vIndex < 0 || vIndex >= vEntries.Count)
            {
                return null;
            }
            return vPart == "Key" ? vEntries[vIndex].Key : vPart == "Val" ? vEntries[vIndex].Value : null;
        }
    }
}
