/*
 * Reattaches cached localized texts to their models once loading is done. In the
 * post-version-conversion pass, PostConvert takes each model that implements
 * IModelWithLocalizedStrings and maps its id back to the original guid. It uses that guid to look
 * up the Cache that CacheLocalizedAttachedModelInfos filled from the "Parent" proxy. Each cached
 * text guid is then resolved to an ElravoMultiLanguageText and stored in LocalizedStrings under
 * its property key. The caching converter must have run first, so that its static Instance is set
 * and its Caches are filled.
 */
using System;
using System.Collections.Generic;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.VersionConversion;
using Elravo.Tools.StaticUtils;
using ZalreZo.StaticUtils;
using InstanceIdManager = Elravo.Tools.IDs.InstanceIdManager;

namespace ZenreLio.General.VersionConverters
{
	/// <summary>
	/// Relocater for all elements once after loading
	/// </summary>
	[VersionConverter(typeof(BusinessModel))]
	public class RelocateCacheLocalizedAttachedModelInfosModelInfos : IVersionConverter
	{
		public int GetFromVersion(TypeInfo aTypeInfo)
		{
			return 1;
		}

		public int GetToVersion(TypeInfo aTypeInfo)
		{
			// The target is always one above the loaded version, so a type loaded at version 5
			// converts to 6.
			return aTypeInfo.LoadedVersion + 1;
		}

		public int MaxFromSaveFileVersion
		{
			get { return 45; }
		}

		public TypeInfo TargetType
		{
			// No TypeInfo is given, so PostConvert filters models itself by testing for
			// IModelWithLocalizedStrings.
			get { return null; }
		}

		public ConversionPasses PerformedPasses
		{
			// Only the post-version-conversion pass is declared, which is why PostConvert does all
			// the work and Convert throws.
			get { return ConversionPasses.PostVersionConversion; }
		}

		public ConverterContext.Contexts SerializationContexts
		{
			get { return ConverterContext.Contexts.SerializationContextFull; }
		}

		public bool IsPersistencyRelevant
		{
			get { return true; }
		}

		public bool ExactFosterlingTypeMatch
		{
			get { return false; }
		}

		public bool ReadOnly
		{
			get { return false; }
		}

		/// <summary>
		/// A pre-convert function, not useful in our case
		/// </summary>
		/// <param name="aModel"></param>
		/// <param name="aFromPropertyContainer"></param>
		/// <param name="aToPropertyContainer"></param>
		/// <returns></returns>
		public List<IConverterLogEntryAction> Convert(BaseModel aModel, PropertyContainer aFromPropertyContainer, PropertyContainer aToPropertyContainer)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Fix up the LocalizedAttachedModels
		/// </summary>
		/// <param name="aModel"></param>
		/// <returns></returns>
		public List<IConverterLogEntryAction> PostConvert(BaseModel aModel)
		{
			IModelWithLocalizedStrings lModelWithLocalizedStrings = aModel as IModelWithLocalizedStrings;
			if (lModelWithLocalizedStrings != null)
			{
				// The cache is keyed by the parent guid read from the saved data, so the runtime
				// id is mapped back to its original guid to match it.
				Guid lParentGuid = InstanceIdManager.GetOriginalGuid(lModelWithLocalizedStrings.Id);
				CacheLocalizedAttachedModelInfos.Cache lCache;

				// A model with no cached entry is left unchanged.
				if (CacheLocalizedAttachedModelInfos.Instance.Caches.TryGetValue(lParentGuid, out lCache))
				{
					foreach (KeyValuePair<string, Guid> lPropertyAndTextGuid in lCache.PropertyTexts)
					{
						// Each saved text guid becomes the runtime ulong id that the repository
						// lookup needs.
						ulong lTextId = InstanceIdManager.MapPermanentGuid(lPropertyAndTextGuid.Value);
						ElravoMultiLanguageText lLocalizedString = ModelRepository.Instance.GetModel<ElravoMultiLanguageText>(lTextId);

						// A text missing from the repository fails the Verify check and is
						// skipped. Otherwise the indexer overwrites any entry with the same
						// property key.
						if (DebugUtils.Verify(lLocalizedString != null))
							lModelWithLocalizedStrings.LocalizedStrings[lPropertyAndTextGuid.Key] = lLocalizedString;
					}
				}
			}
			// No log entries are produced in any case.
			return new List<IConverterLogEntryAction>();
		}

		public List<IConverterLogEntryAction> CustodianConvert(BaseModel aModel)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Nothing is kept here to clear, because the cache belongs to
		/// CacheLocalizedAttachedModelInfos and is cleared in its own ClearCache.
		/// </summary>
		public void ClearCache()
		{
		}
	}
}
