using System;
using System.Collections.Generic;
using System.Linq;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.VersionConversion;
using Elravo.Tools.StaticUtils;
using ZalreZo.StaticUtils;

namespace ZenreLio.General.VersionConverters
{
	/// <summary>
	/// Converter class for the CacheLocalizedAttachedModelInfos of LocalizedAttachedModelDummy
	/// </summary>
	[VersionConverterBackward("0:ZenreLio:ZenreLio.General::ElravoLocalizedTextAttachedModel")]
	public class CacheLocalizedAttachedModelInfos : DefaultVersionConverter
	{
		/// <summary>
		/// Set by the constructor, so it always refers to the most recently constructed converter;
		/// the relocater reads the caches through it.
		/// </summary>
		public static CacheLocalizedAttachedModelInfos Instance { get; set; }
		
		/// <summary>
		/// Caches for all safely deserialized objects, by the guid of their parents, so the Relocater can / will evaluate them later
		/// </summary>
		private readonly Dictionary<Guid, Cache> mCaches = new Dictionary<Guid, Cache>();
		
		/// <summary>
		/// Ctor
		/// </summary>
		public CacheLocalizedAttachedModelInfos()
		{
			Instance = this;
		}

		/// <summary>
		/// For what Version do I provide information
		/// </summary>
		/// <param name="aTypeInfo"></param>
		/// <returns></returns>
		public override int GetFromVersion(TypeInfo aTypeInfo)
		{
			return 1;
		}

		/// <summary>
		/// To what Version do I provide information
		/// </summary>
		/// <param name="aTypeInfo"></param>
		/// <returns></returns>
		public override int GetToVersion(TypeInfo aTypeInfo)
		{
			return 2;
		}

		/// <summary>
		/// What type do I provide information for
		/// </summary>
		public override TypeInfo TargetType
		{
			get { return TypeInfoManager.GetTypeInfo(typeof(LocalizedAttachedModelDummy)); }
		}

		/// <summary>
		/// Cache all settings deserialized with a safety value, so that the Relocater may evaluate them later
		/// </summary>
		/// <param name="aModel"></param>
		/// <param name="aFromPropertyContainer"></param>
		/// <param name="aToPropertyContainer"></param>
		/// <returns></returns>
		public override List<IConverterLogEntryAction> Convert(BaseModel aModel, PropertyContainer aFromPropertyContainer, PropertyContainer aToPropertyContainer)
		{
			List<ProxyConversionInfo> lParentProxyInfoList;
			// Only models with exactly one Parent proxy value are cached. Anything else records
			// nothing and goes straight to the base conversion.
			if (aFromPropertyContainer.Proxy.TryGetProxyInfos(aModel, "Parent", out lParentProxyInfoList) && lParentProxyInfoList.Count == 1)
			{
				Guid lGuid = (Guid)lParentProxyInfoList[0].ProxyValue;
				// A second model with the same parent guid replaces the earlier cache entirely.
				Cache lCache = mCaches[lGuid] = new Cache();

				List<ProxyConversionInfo> lPropertyTextsKeyProxyInfoList = aFromPropertyContainer.Proxy.GetProxyInfoIterator(aModel, "${0}.Key{1}$", "PropertyTexts").ToList();
				List<ProxyConversionInfo> lPropertyTextsValProxyInfoList = aFromPropertyContainer.Proxy.GetProxyInfoIterator(aModel, "${0}.Val{1}$", "PropertyTexts").ToList();
						
				// Key i pairs with Val i, so the Val list must hold at least as many entries as
				// the Key list. A repeated key keeps the last value.
				for (int i = 0; i < lPropertyTextsKeyProxyInfoList.Count; i++)
					lCache.PropertyTexts[(string)lPropertyTextsKeyProxyInfoList[i].ProxyValue] = (Guid)lPropertyTextsValProxyInfoList[i].ProxyValue;
			}
			
			// The containers are only read above, so the base conversion sees them as they were.
			return base.Convert(aModel, aFromPropertyContainer, aToPropertyContainer);
		}

		/// <summary>
		/// Clear the cache, so that it is empty before the next loading process.
		/// </summary>
		public override void ClearCache()
		{
			base.ClearCache();
			
			// Without this, caches from a previous load would stay keyed by their old parent guids
			// and could be matched by the relocater.
			mCaches.Clear();
		}
		
		/// <summary>
		/// A cache holding deserialized data.
		/// </summary>
		public class Cache
		{
			public Cache()
			{
				PropertyTexts = new Dictionary<string, Guid>();
			}
			
			public Dictionary<string, Guid> PropertyTexts { get; set; }
		}

		/// <summary>
		/// All caches
		/// </summary>
		public Dictionary<Guid, Cache> Caches { get { return mCaches; } }
	}
}
