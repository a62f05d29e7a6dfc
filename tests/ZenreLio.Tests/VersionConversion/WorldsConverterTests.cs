using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;
using Elravo.Tools.IDs;
using Elravo.Tools.StaticUtils;
using Xunit;
using ZenreLio.Assets;
using ZenreLio.Worlds;

namespace ZenreLio.Tests.VersionConversion
{
  /// <summary>Worlds: locations from version 1 and in the schema form at 8, zone fill and outline (the Entity portrait rename is checked at the end of the Entity chain in ModelCustomizationConverterTests).</summary>
  public class WorldsConverterTests : ConverterTestBase
  {
    /// <summary>An asset in the project and the stored dependency (an old background image) that points to it; returns the dependency's guid.</summary>
    private Guid AddAssetDependency()
    {
      // The asset sits in the project's assets folder and is stored at version 4.
      var lAsset = AddChild(typeof(AssetsFolder), typeof(Asset), 4);
      // The stored dependency's CurrentModel is a proxy to the asset, typed as
      // ModelReference<BaseModel>, so the converted LocationImage can reach the asset.
      return Add(typeof(ModelDependency), 1, "CurrentModel", new ProxyConversionInfo(lAsset, typeof(ModelReference<BaseModel>)));
    }

    /// <summary>Location 1->9: attachments and preview image (LocationAddAttachmentsFixCustodianPass), style settings (LocationImpovementsConverter) and the old background image, cached in the field pass, as a LocationImage (LocationBackgroundImageFix).</summary>
    [Fact]
    public void WorldsLocationFromVersion1Upgraded()
    {
      // Every background property is stored, so the LocationImage takes its opacity, clip and
      // width from these values rather than from defaults.
      var lLocation = AddChild(typeof(WorldsFolder), typeof(Location), 1, "BackgroundImageAsset", new ProxyConversionInfo(AddAssetDependency(), typeof(ModelDependency)), "BackgroundWidth", 300.0, "BackgroundHeight", 200.0,
        "BackgroundOpacity", 0.5, "BackgroundViewport", new Rect(0.1, 0.2, 0.5, 0.5));
      Load(46);
      var lLoaded = Loaded<Location>(lLocation);
      Assert.NotNull(lLoaded.PreviewImageAsset);
      Assert.NotNull(lLoaded.Attachments);
      Assert.False(lLoaded.ShowDisplayNameForImage);
      var lImage = Assert.Single(lLoaded.Children.OfType<LocationImage>());
      Assert.Equal(0.5, lImage.ImageOpacity);
      Assert.Equal(new Rect(0.1, 0.2, 0.5, 0.5), lImage.ClipRect);
      // BackgroundWidth 300 becomes the cached image width.
      Assert.Equal(300, lImage.CachedImageWidth);
    }

    /// <summary>Zone 1->6 (ZoneVersionFix, AddNewZoneProperties's custodian pass with LocationImprovements): the outline takes the opaque fill colour, the fill becomes translucent, the transform pivot goes to the middle of the shape.</summary>
    [Fact]
    public void WorldsZoneFillAndOutlineFromVersion1()
    {
      var lPoints = new[] { Add(typeof(WorldPoint), 1, "X", 0.0, "Y", 0.0), Add(typeof(WorldPoint), 1, "X", 40.0, "Y", 20.0) };
      // The fill is stored opaque, and the two vertices span 40 x 20.
      var lZone = Add(typeof(Zone), 1, "BackgroundColor", new Color(0.2f, 0.4f, 0.6f, 1f), "Vertices", lPoints.Select(aP => new ProxyConversionInfo(aP, typeof(WorldPoint))).ToList());
      Load(46);
      var lLoaded = Loaded<Zone>(lZone);
      Assert.Equal(1, lLoaded.OutlineSize);
      Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 1f), lLoaded.OutlineColor);
      // Only the alpha changes: the fill keeps its RGB and becomes 0.4.
      Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 0.4f), lLoaded.BackgroundColor);
      // The pivot is the middle of the 40 x 20 box: (20, 10).
      Assert.Equal(new Point(20, 10), new Point(lLoaded.TransformPivotX, lLoaded.TransformPivotY));
    }

    /// <summary>
    /// Schema form: LocationConverter (8->9) caches the background image of a location, filling in the defaults of what was not stored, and the
    /// 8->9 custodian pass (LocationBackgroundImageFix) makes the LocationImage; FillAndOutlineConverter (Zone 5->6) keeps the fill, and AddNewZoneProperties still runs.
    /// </summary>
    [Fact]
    public void WorldsSchemaFormLocationAndZoneUpgraded()
    {
      var lDependency = AddAssetDependency();
      var lLocation = AddChild(typeof(WorldsFolder), typeof(Location), 8, "BackgroundOpacity", 0.25);
      var lStored = mStored.Models.Last();
      // In the schema form the id and the image reference are stored as permanent guids.
      Set(lStored.Properties, "Id", InstanceIdManager.MapPermanentGuid(lLocation));
      Set(lStored.Properties, "BackgroundImageAsset", InstanceIdManager.MapPermanentGuid(lDependency));
      // Only Id, BackgroundImageAsset and BackgroundOpacity have property ids here; width, height
      // and viewport are absent, so the converter has to fill in their defaults.
      lStored.SchemaPropertyIds = new Dictionary<string, uint> { { "Id", SchemaManager.MakePropertyId(57, 1) }, { "BackgroundImageAsset", SchemaManager.MakePropertyId(43, 1) }, { "BackgroundOpacity", SchemaManager.MakePropertyId(43, 3) } };
      var lZone = Add(typeof(Zone), 5, "BackgroundColor", new Color(0.2f, 0.4f, 0.6f, 1f));
      // This takes the id of BackgroundColor from the class descriptor, so the zone is stored in
      // schema form with its fill as its only property.
      mStored.Models.Last().SchemaPropertyIds = SchemaRegistry.Instance.GetClassDescriptor(87, 6).Properties.Where(aP => aP.Value.Name == "BackgroundColor").ToDictionary(aP => aP.Value.Name, aP => aP.Key);
      Load(46);
      var lImage = Assert.Single(Loaded<Location>(lLocation).Children.OfType<LocationImage>());
      Assert.Equal(0.25, lImage.ImageOpacity);
      // No viewport is stored, so the clip is the full unit rectangle.
      Assert.Equal(new Rect(0, 0, 1, 1), lImage.ClipRect);
      // No width is stored, so the cached width falls back to 1024.
      Assert.Equal(1024, lImage.CachedImageWidth);
      Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 0.4f), Loaded<Zone>(lZone).BackgroundColor);
      Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 1f), Loaded<Zone>(lZone).OutlineColor);
    }
  }
}
