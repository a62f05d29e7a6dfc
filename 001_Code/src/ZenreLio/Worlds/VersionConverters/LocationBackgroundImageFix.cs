/*
 * Converts Location models from version 8 to 9 during the custodian pass only: Convert and
 * PostConvert throw NotSupportedException, and PerformedPasses names only
 * ConversionPasses.Custodian. CustodianConvert looks up the location's Id in the cache of
 * LocationImpovementsConverter.Instance, so that converter must have filled its cache first. A
 * found entry becomes a location image at the origin, or a log line if its asset is missing; this
 * class keeps no state, so ClearCache has nothing to clear.
 */
namespace ZenreLio.Worlds.VersionConverters
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;
    using Elravo.ModelFramework;
    using Elravo.ModelFramework.Serialization;
    using Elravo.ModelFramework.VersionConversion;
    using ZenreLio.Assets;
    using ZenreLio.General.VersionConverters;
    using ZenreLio.Worlds.Tools;
    using Elravo.Tools.StaticUtils;

    /// <summary>
    /// Location 8 -> 9: the old background image (asset, size, opacity, viewport), cached per location id by
    /// LocationImpovementsConverter and LocationConverter, becomes a LocationImage at the location's origin.
    /// </summary>
    [VersionConverter(typeof(Location))]
    public class LocationBackgroundImageFix : IVersionConverter
    {
        public int GetFromVersion(TypeInfo aTypeInfo) => 8;

        public int GetToVersion(TypeInfo aTypeInfo) => 9;

        public int MaxFromSaveFileVersion => int.MaxValue;

        public TypeInfo TargetType => null;

        public ConversionPasses PerformedPasses => ConversionPasses.Custodian;

        public ConverterContext.Contexts SerializationContexts => ConverterContext.Contexts.All;

        public bool IsPersistencyRelevant => true;

        public bool ExactFosterlingTypeMatch => true;

        public bool ReadOnly => false;

        public List<IConverterLogEntryAction> Convert(BaseModel aModel, PropertyContainer aFromPropertyContainer, PropertyContainer aToPropertyContainer)
        {
            throw new NotSupportedException();
        }

        public List<IConverterLogEntryAction> PostConvert(BaseModel aModel)
        {
            throw new NotSupportedException();
        }

        public List<IConverterLogEntryAction> CustodianConvert(BaseModel aModel)
        {
            var result = new List<IConverterLogEntryAction>();
            var location = aModel as Location;
            LocationBackgroundCacheEntry entry;
            // An empty list comes back, with no log entry, when the model is not a Location, no
            // LocationImpovementsConverter instance exists, or the location has no cached
            // background.
            if (location != null && LocationImpovementsConverter.Instance != null && LocationImpovementsConverter.Instance.Cache.TryGetValue(location.Id, out entry))
            {
                var asset = ModelRepository.Instance.GetModel<Asset>(entry.AssetId);
                if (asset != null)
                {
                    // Placed at (0, 0) with the identity matrix, so no offset, rotation or scale;
                    // width and height are cast to int, which drops the fraction, e.g. 640.7
                    // becomes 640.
                    var image = LocationHelper.CreateLocationImage(location, new CreateLocationImageArgs(new Point(0, 0), Matrix.Identity, asset, (int)entry.Width, (int)entry.Height), null);
                    image.ImageOpacity = entry.Opacity;
                    // Opacity and view box are copied after the image is created, the view box
                    // becoming its clip rectangle.
                    image.ClipRect = entry.ViewBox;
                    result.Add(new ConverterLogEntryAction("Moved the background image to a location image."));
                }
                else
                {
                    // The entry is skipped but still logged, so every cached location yields
                    // exactly one log entry whether or not its image survived.
                    result.Add(new ConverterLogEntryAction("Background image dropped: its asset is gone."));
                }
            }

            return result;
        }

        public void ClearCache()
        {
        }
    }
}
