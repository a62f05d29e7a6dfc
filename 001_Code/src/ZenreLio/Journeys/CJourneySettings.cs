/*
 * Holds the journey-settings property name constants and a lookup that returns a property's schema
 * from a model's JourneySettingsInterfaceSchema.
 */
using System;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;
using ZenreLio.Assets;
using Elravo.Tools.IDs;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.Journeys {
    public class CJourneySettings
    {
		public const String
			TransitionModeProperty = "TransitionMode",
			SimulationViewModeProperty = "SimulationViewMode";

		public static Elravo.ModelFramework.Schema.PropertySchema
							GetProperty(ModelFramework.BaseModel aModel, Properties aProperty)
		{
			ZenreLio.Journeys.ICJourneySettings lModel = aModel as ZenreLio.Journeys.ICJourneySettings;
			// Returns null for models without ICJourneySettings. The enum value is the index, so
			// TransitionMode (1) reads Properties[1].
			return lModel != null ? (Elravo.ModelFramework.Schema.PropertySchema) lModel.JourneySettingsInterfaceSchema.Properties [(int) aProperty]:null;
		}

		public enum Properties
		{
			TransitionMode = 1,  
		}
	}}
