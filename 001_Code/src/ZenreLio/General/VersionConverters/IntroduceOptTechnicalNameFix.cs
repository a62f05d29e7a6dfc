/*
 * Copies each model's stored "SystemName" value into its OptTechnicalName during version
 * conversion, in two steps that share one cache. Convert reads the old property container and
 * remembers the name per model, and PostConvert later writes that name to the model. PostConvert
 * therefore changes a model only after Convert has cached a name for it. ClearCache empties the
 * shared cache.
 */
using System.Collections.Generic;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.VersionConversion;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.General.VersionConverters
{
	[VersionConverter( typeof( ICOptTechnicalName ) )]
	public class IntroduceOptTechnicalNameFix : IVersionConverter
	{
		public int GetFromVersion( TypeInfo aTypeInfo )
		{
			return 1;
		}

		public int GetToVersion( TypeInfo aTypeInfo )
		{
			// The target version is one above the loaded version, so a loaded version of 3
			// converts to 4.
			return aTypeInfo.LoadedVersion + 1;
		}


		public int MaxFromSaveFileVersion
		{
			get
			{
				return 45;
			}
		}

		public TypeInfo TargetType
		{
			get
			{
				return null;
			}
		}

		public ConversionPasses PerformedPasses
		{
			get
			{
				return ConversionPasses.PostChildConstructors;
			}
		}
		/// <summary>
		/// Returns the serialization contexts where this converter should be performed.
		/// </summary>
		public ConverterContext.Contexts SerializationContexts
		{
			get
			{
				return ConverterContext.Contexts.AllProject;
			}
		}

		public bool IsPersistencyRelevant
		{
			get
			{
				return true;
			}
		}

		public bool ExactFosterlingTypeMatch
		{
			get
			{
				return false;
			}
		}
		public bool ReadOnly
		{
			get
			{
				return true;
			}
		}

		public List<IConverterLogEntryAction> Convert( BaseModel aModel, PropertyContainer aFromPropertyContainer,
			PropertyContainer aToPropertyContainer )
		{
			ICOptTechnicalName model = aModel as ICOptTechnicalName;

			PropertyWrapper p;
			if ( model != null && aFromPropertyContainer.Properties.TryGetValue( "SystemName", out p ) )
			{
				string name = p.Value as string;
				if ( !string.IsNullOrEmpty( name ) )
				{
					var f = aModel as UserFolder;
					// A UserFolder whose name starts with "ELRAVO_" is skipped, while any other
					// model with a non-empty name is cached. A repeated call for the same model
					// overwrites the earlier entry.
					if ( f == null || !name.StartsWith( "ELRAVO_" ) )
						mNameCache[model] = name;
				}
			}
			return new List<IConverterLogEntryAction>();
		}

		public List<IConverterLogEntryAction> PostConvert( BaseModel aModel )
		{
			ICOptTechnicalName model = aModel as ICOptTechnicalName;
			string name;
			// Models with no cached or empty name keep their current OptTechnicalName.
			if ( model != null && mNameCache.TryGetValue( model, out name ) && !string.IsNullOrEmpty( name ) )
			{
				model.OptTechnicalName = name;
			}
			return new List<IConverterLogEntryAction>();
		}

		public List<IConverterLogEntryAction> CustodianConvert( BaseModel aModel ) { return new List<IConverterLogEntryAction>(); }

		public void ClearCache()
		{
			mNameCache.Clear();
		}

		/// <summary>
		/// Entries persist across calls until ClearCache runs.
		/// </summary>
		private readonly Dictionary<ICOptTechnicalName, string> mNameCache = new Dictionary<ICOptTechnicalName, string>();
	}
}
