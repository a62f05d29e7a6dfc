/*
 * Exercises the worlds model through LocationHelper and the model properties. Each test starts
 * from a new example project and usually a location in its worlds folder. The tests create zones,
 * paths, texts, images, anchors, spots and links, and assert on styles taken from the project
 * settings, clamped values, undo and redo, geometry and transforms, z-order and relocation,
 * recursive visibility, and image commands that read real PNG files. The anchor test adds a
 * caption and possibly a language to the shared text repository, and the image command test starts
 * the asset manager; both undo this in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using Elravo.Localization;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;
using Elravo.Wpf.Framework.Commands;
using Elravo.Wpf.Framework.Commands.Edit;
using Xunit;
using ZalreZo.Localization;
using ZalreZo.Manifests;
using ZenreLio.Assets;
using ZenreLio.Assets.Manager;
using ZenreLio.General;
using ZenreLio.Worlds;
using ZenreLio.Worlds.Tools;
using static Elravo.ModelFramework.CSelectability;
using static Elravo.ModelFramework.CVisibility;
using Color = Elravo.ModelFramework.Types.Color;
using Path = ZenreLio.Worlds.Path;

namespace ZenreLio.Tests.Worlds
{
  public class WorldsTests
  {
    /// <summary>
    /// Creates a new project and a location in its single worlds folder; the out parameter gives
    /// callers the project for its assets folder and settings.
    /// </summary>
    private static Location NewLocation(out Project aProject)
    {
      aProject = ZenreLio.Example.Program.NewProject();
      return CreateBusinessModelTransaction.CreateModel<Location>(aProject.Children.OfType<WorldsFolder>().Single(), false, null);
    }

    private static Location NewLocation()
    {
      return NewLocation(out Project lProject);
    }

    /// <summary>
    /// Builds a zone from the four corners returned by RectToPoints with the identity transform and
    /// no reference item. Another test expects such a zone back as ShapeType.Polygon, with the
    /// corner aX/aY as Position and vertices starting at 0/0.
    /// </summary>
    private static Zone NewRectangle(IWorldItemContainer aParent, double aX, double aY, double aWidth, double aHeight)
    {
      return LocationHelper.CreateZone(aParent, new CreateZoneArgs(ShapeType.Rectangle, LocationHelper.RectToPoints(aX, aY, aWidth, aHeight), Matrix.Identity), null);
    }

    /// <summary>
    /// Returns the shape's vertices as plain points in the shape's local coordinates, the form
    /// every vertex assertion compares.
    /// </summary>
    private static List<Point> Vertices(ICShape aShape)
    {
      return LocationHelper.WorldPointsToPoints(aShape);
    }

    /// <summary>
    /// Compares both coordinates to four decimal places, so that positions and pivots computed
    /// through matrices and rotations match despite floating-point rounding.
    /// </summary>
    private static void AssertPoint(double aX, double aY, Point aPoint)
    {
      Assert.Equal(aX, aPoint.X, 4);
      Assert.Equal(aY, aPoint.Y, 4);
    }

    [Fact]
    public void NewLocationTakesTheProjectSettingsAndItsItemsTakeTheLocations()
    {
      var lProject = ZenreLio.Example.Program.NewProject();
      // The project's single location settings model; it is changed before the location exists,
      // which decides what the new location takes over.
      var lSettings = ModelRepository.Instance.GetModels<ProjectSettingsLocation>().Single();
      lSettings.ShowDisplayNameForZone = false;
      lSettings.DisplayNameSizeForZone = 14;
      lSettings.DisplayNameColorForZone = new Color(1, 1, 0, 1);
      lSettings.DropShadowForImage = true;
      lSettings.DropShadowForText = false;
      lSettings.SpotStyleKind = SpotStyleKinds.Cross;

      var lLocation = CreateBusinessModelTransaction.CreateModel<Location>(lProject.Children.OfType<WorldsFolder>().Single(), false, null);
      Assert.False(lLocation.ShowDisplayNameForZone);
      Assert.Equal(14, lLocation.DisplayNameSizeForZone);
      Assert.Equal(new Color(1, 1, 0, 1), lLocation.DisplayNameColorForZone);
      Assert.False(lLocation.DropShadowForText);
      Assert.Equal(SpotStyleKinds.Inherited, lLocation.SpotStyleKind);     // the location inherits the style, it does not copy it

      // The size is overridden on the location, so the zone gets 16 from the location rather than
      // 14 from the settings, while the hidden name and the yellow colour still reach it through
      // the location.
      lLocation.DisplayNameSizeForZone = 16;
      var lZone = NewRectangle(lLocation, 0, 0, 10, 10);
      Assert.False(lZone.ShowDisplayName);
      Assert.Equal(16, lZone.DisplayNameSize);
      Assert.Equal(new Color(1, 1, 0, 1), lZone.DisplayNameColor);
      // A new zone's fill has alpha 0.4, and its outline has the same colour.
      Assert.Equal(0.4f, lZone.BackgroundColor.Alpha);
      Assert.True(lZone.OutlineColor.IsSameColor(lZone.BackgroundColor));
      Assert.Equal(1f, lZone.OutlineColor.Alpha);                            // the outline is a copy with its own alpha

      var lText = LocationHelper.CreateLocationText(lLocation, new CreateTextArgs(new Point(0, 0), LocationHelper.RectToPoints(0, 0, 10, 10), Matrix.Identity, 10, 10), null);
      Assert.False(lText.DropShadow);                                        // DropShadowForText, not ...ForImage

      // The spot is made without a parent, so these values (name shown, size 11, drop shadow on)
      // are not the changed settings, whose zone name is hidden.
      var lLoose = ModelGenerator.MakeAndActivate<Spot>(null, null, null);   // outside a location (a template)
      Assert.True(lLoose.ShowDisplayName);
      Assert.Equal(11, lLoose.DisplayNameSize);
      Assert.True(lLoose.DropShadow);

      lLocation.Dispose();                                                   // its attachments list exists
    }

    [Fact]
    public void LineWidthAndOutlineSizeStayInRangeAndOutlineFollowsFillThroughUndoAndRedo()
    {
      var lLocation = NewLocation();
      var lPath = LocationHelper.CreatePath(lLocation, new CreatePathArgs(new[] { new Point(0, 0), new Point(10, 0) }, Matrix.Identity), null);
      var lZone = NewRectangle(lLocation, 0, 0, 10, 10);
      // LineWidth is clamped to 1..20, so 25 becomes 20 and 0.5 becomes 1; OutlineSize is clamped
      // to 0..10, so -1 becomes 0 and 12 becomes 10.
      lPath.LineWidth = 25;
      Assert.Equal(20, lPath.LineWidth);
      lPath.LineWidth = 0.5;
      Assert.Equal(1, lPath.LineWidth);
      lZone.OutlineSize = -1;
      Assert.Equal(0, lZone.OutlineSize);
      lZone.OutlineSize = 12;
      Assert.Equal(10, lZone.OutlineSize);

      var lRed = new Color(1, 0, 0, 0.4f);
      var lGreen = new Color(0, 1, 0, 0.4f);
      // Each change runs in its own wrapping-order transaction and so forms one undo step. The
      // second step also turns off the path's drop shadow, so a single undo must revert the fill,
      // the derived outline and the shadow together.
      GWrappingOrderTransaction<WrappingOrder>.Do(lZone, "", () => lZone.BackgroundColor = lRed);
      GWrappingOrderTransaction<WrappingOrder>.Do(lZone, "", () => { lZone.BackgroundColor = lGreen; lPath.DropShadow = false; });
      Assert.Equal(new Color(0, 1, 0, 1), lZone.OutlineColor);               // follows the fill, keeps its own alpha
      // Undo brings back red with its outline at alpha 1 and the shadow on; redo brings back
      // green, its outline and the shadow off.
      Assert.True(OrderManager.Instance.Undo());
      Assert.Equal(lRed, lZone.BackgroundColor);
      Assert.Equal(new Color(1, 0, 0, 1), lZone.OutlineColor);
      Assert.True(lPath.DropShadow);
      Assert.True(OrderManager.Instance.Redo());
      Assert.Equal(lGreen, lZone.BackgroundColor);
      Assert.Equal(new Color(0, 1, 0, 1), lZone.OutlineColor);
      Assert.False(lPath.DropShadow);

      // The outline is set to blue while the fill is green, so it no longer matches the fill, and
      // the following fill change to red leaves it alone.
      lZone.OutlineColor = new Color(0, 0, 1, 1);
      lZone.BackgroundColor = lRed;
      Assert.Equal(new Color(0, 0, 1, 1), lZone.OutlineColor);               // an outline of its own stays
    }

    private static Asset NewAsset(Project aProject, string aName, Color aColor)
    {
      // Each asset goes into the project's single assets folder; its name and background colour
      // are what the image tests expect an image to take over.
      var lAsset = CreateBusinessModelTransaction.CreateModel<Asset>(aProject.Children.OfType<AssetsFolder>().Single(), false, null);
      lAsset.DisplayName = aName;
      lAsset.BackgroundColor = aColor;
      return lAsset;
    }

    /// <summary>An image item showing aAsset.</summary>
    private static LocationImage NewImage(Location aLocation, Asset aAsset)
    {
      // Gives the image a 100 by 50 rectangle of vertices and points both its image and its
      // preview dependency at the asset directly, without going through CreateLocationImage.
      var lImage = CreateBusinessModelTransaction.CreateModel<LocationImage>(aLocation, false, null);
      foreach (var lPoint in LocationHelper.RectToPoints(0, 0, 100, 50))
        lImage.Vertices.Add(WorldPoint.MakeWorldPoint(lPoint.X, lPoint.Y));
      lImage.ImageAsset.CurrentModel = new ModelReference<BaseModel>(aAsset);
      lImage.PreviewImageAsset.CurrentModel = new ModelReference<BaseModel>(aAsset);
      return lImage;
    }

    [Fact]
    public void SwappedImageAssetRenamesRecoloursAndRepreviewsTheImage()
    {
      var lLocation = NewLocation(out Project lProject);
      var lForest = NewAsset(lProject, "Forest", new Color(0, 0.5f, 0, 1));
      var lCastle = NewAsset(lProject, "Castle", new Color(0.5f, 0.5f, 0.5f, 1));
      var lImage = NewImage(lLocation, lForest);
      lImage.DisplayName = "Forest";
      // The image starts with the forest's name and colour but its own alpha of 0.6, which the
      // swap is expected to keep.
      lImage.BackgroundColor = new Color(0, 0.5f, 0, 0.6f);

      // the framework swaps the referenced asset in synchronize mode
      var lPushMode = typeof(Custodians).GetMethod("PushMode", BindingFlags.Instance | BindingFlags.NonPublic);
      // PushMode is non-public, so it is found by reflection and invoked on Custodians.Instance.
      // The IDisposable it returns is disposed when the using statement ends, which limits the
      // pushed mode to the single assignment inside it.
      using ((IDisposable)lPushMode.Invoke(Custodians.Instance, new object[] { CustodianModes.Synchronize }))
        lImage.ImageAsset.CurrentModel = new ModelReference<BaseModel>(lCastle);

      // After the swap the name and colour come from the castle, the colour keeps the image's
      // alpha of 0.6, and the preview follows the new asset.
      Assert.Equal("Castle", lImage.DisplayName);
      Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 0.6f), lImage.BackgroundColor);
      Assert.Equal(lCastle.Id, lImage.PreviewImageAsset.CurrentModel.Id);
    }

    [Fact]
    public void CreatedImageShowsItsAssetWithItsNameColourAndSize()
    {
      var lLocation = NewLocation(out Project lProject);
      var lForest = NewAsset(lProject, "Forest", new Color(0, 0.5f, 0, 1));
      // The args give the position 30/40, the identity transform, the asset and a size of 200 by
      // 100; null is the reference item for placing it.
      var lImage = LocationHelper.CreateLocationImage(lLocation, new CreateLocationImageArgs(new Point(30, 40), Matrix.Identity, lForest, 200, 100), null);
      Assert.Same(lLocation, lImage.Parent);
      AssertPoint(30, 40, lImage.Position);
      Assert.Equal(new[] { new Point(0, 0), new Point(200, 0), new Point(200, 100), new Point(0, 100) }, Vertices(lImage));
      Assert.Equal(lForest.Id, lImage.ImageAsset.CurrentModel.Id);
      Assert.Equal(lForest.Id, lImage.PreviewImageAsset.CurrentModel.Id);
      Assert.Equal("Forest", lImage.DisplayName);
      Assert.Equal(new Color(0, 0.5f, 0, 0), lImage.BackgroundColor);       // the asset's colour, the image's own alpha (0xc8e2e7: none)
      Assert.Equal(new[] { 200, 100 }, new[] { lImage.CachedImageWidth, lImage.CachedImageHeight });   // no file: the size given
      // The transform pivot is the middle of the 200 by 100 box.
      AssertPoint(100, 50, new Point(lImage.TransformPivotX, lImage.TransformPivotY));
    }

    [Fact]
    public void AnchorsAreMadeOnTextsAndImagesSortedWithTheirOwnerAndDeleted()
    {
      var lLocation = NewLocation();
      var lZone = NewRectangle(lLocation, 0, 0, 10, 10);
      var lText = LocationHelper.CreateLocationText(lLocation, new CreateTextArgs(new Point(0, 0), LocationHelper.RectToPoints(0, 0, 10, 10), Matrix.Identity, 10, 10), null);
      // The computed hierarchy list is requested before any anchor exists and is kept across the
      // changes. The assertions show it gaining and losing anchors, and it is released at the end
      // of the try block.
      var lSorted = LocationHelper.RequestComputedLocationHierarchyItems(lLocation);
      var lTexts = ApplicationManifest.Instance.TextRepository;                 // the anchor caption, in the current language
      var lCulture = lTexts.CurrentCulture;
      // Anchor names are formatted from a localized caption. If the current culture has no
      // language set up, one is added, and this flag tells the finally block to remove it again.
      var lAddedLanguage = lTexts.Setup.FindLanguage(lCulture) == null;
      if (lAddedLanguage)
        lTexts.Setup.AddLanguage(lCulture, true);
      // A caption of "Anchor {0}" under the anchor key gives a known name format, whatever texts
      // are installed.
      var lCaption = new MultiLanguageText { Key = LIds.ZenreLio.Worlds.LocationItemAnchor._Self_.Default };
      lCaption.SetString(lTexts.Setup.FindLanguage(lCulture).LanguageId, "Anchor {0}");
      lTexts.Add(lCaption);
      try
      {
        var lFirst = LocationHelper.CreateAnchorWrapped(lText, new Point(5, 5));
        var lSecond = LocationHelper.CreateAnchorWrapped(lText, new Point(7, 1));
        Assert.Equal(new[] { lFirst, lSecond }, lText.Anchors);
        Assert.Same(lText, lFirst.Parent);
        Assert.Equal(new Point(5, 5), lFirst.AnchorPosition);
        Assert.Equal(new[] { "Anchor 1", "Anchor 2" }, new[] { lFirst.DisplayName, lSecond.DisplayName });   // numbered by place among the owner's anchors
        Assert.True(ModelRepository.Instance.IsChained(lFirst));
        var lOrder = lSorted.Cast<object>().ToList();
        // Four items: the zone, the text and its two anchors.
        Assert.Equal(4, lOrder.Count);
        Assert.True(lOrder.IndexOf(lZone) > lOrder.IndexOf(lFirst) && lOrder.IndexOf(lZone) > lOrder.IndexOf(lSecond));   // anchors sort with their text, above the zone

        LocationHelper.DeleteAnchorWrapped(lFirst);
        Assert.Equal(new[] { lSecond }, lText.Anchors);
        Assert.False(ModelRepository.Instance.IsChained(lFirst));
        Assert.DoesNotContain(lFirst, lSorted.Cast<object>());
        Assert.Equal("Anchor 1", lSecond.DisplayName);                        // the one left moves up
        LocationHelper.DeleteAllAnchorsOn(lText);
        Assert.Empty(lText.Anchors);
        // Two are left, the zone and the text, once all anchors are gone.
        Assert.Equal(2, lSorted.Cast<object>().Count());
        LocationHelper.ReleaseComputedLocationHierarchyItems(lLocation);
      }
      finally
      {
        ((Dictionary<string, MultiLanguageText>)typeof(ApplicationTextRepository).GetField("mTexts", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(lTexts)).Remove(lCaption.Key);
        // Together with removing the caption from the repository's private text dictionary, this
        // restores the shared text repository, language included, even when an assertion has
        // failed.
        if (lAddedLanguage)
          lTexts.Setup.Languages.Remove(lCulture.LCID);
      }
    }

    [Fact]
    public void CreatedItemsGetLocalVerticesSimplifiedPathsZOrderAndPivots()
    {
      var lLocation = NewLocation();
      var lZone = NewRectangle(lLocation, 10, 10, 100, 50);
      Assert.Same(lLocation, lZone.Parent);
      // A rectangle request is stored as a Polygon. Its Position is the top-left corner 10/10 and
      // its vertices are relative to that corner.
      Assert.Equal(ShapeType.Polygon, lZone.ShapeType);
      AssertPoint(10, 10, lZone.Position);
      Assert.Equal(new[] { new Point(0, 0), new Point(100, 0), new Point(100, 50), new Point(0, 50) }, Vertices(lZone));
      // Both pivots sit at the middle of the 100 by 50 box.
      AssertPoint(50, 25, new Point(lZone.PivotX, lZone.PivotY));
      AssertPoint(50, 25, new Point(lZone.TransformPivotX, lZone.TransformPivotY));

      var lPath = LocationHelper.CreatePath(lLocation, new CreatePathArgs(new[] { new Point(0, 0), new Point(5, 0.2), new Point(10, 0), new Point(10, 10) }, Matrix.Identity), null);
      Assert.Equal(new[] { new Point(0, 0), new Point(10, 0), new Point(10, 10) }, Vertices(lPath));   // 0.2 off the line: within 0.75
      AssertPoint(10, -20, new Point(lPath.PivotX, lPath.PivotY));           // half way, shifted by the widest line
      // After simplification the points span 10 by 10, so the transform pivot is at 5/5.
      AssertPoint(5, 5, new Point(lPath.TransformPivotX, lPath.TransformPivotY));
      Assert.True(lPath.ZIndex > lZone.ZIndex);                              // a new item goes on top

      // Matrix is a struct, so Translate changes this local copy. Under the shift of 100, the
      // world points at x 110..120 become local x 10..20, which gives the position 10/0.
      var lMoved = Matrix.Identity;
      lMoved.Translate(100, 0);
      var lShifted = LocationHelper.CreateZone(lLocation, new CreateZoneArgs(ShapeType.Polygon, new[] { new Point(110, 0), new Point(120, 0), new Point(110, 10) }, lMoved), lZone);
      AssertPoint(10, 0, lShifted.Position);                                 // world points become local to the transform
      Assert.True(lShifted.ZIndex > lZone.ZIndex && lShifted.ZIndex < lPath.ZIndex);   // placed before (above) the selected zone

      // These inputs are rejected: a path of one point, a circle given the four rectangle corners,
      // a polygon of two points, and an image rectangle of three points. CreateZone with
      // ShapeType.Invalid throws instead of returning.
      Assert.False(LocationHelper.CanCreatePath(lLocation, new CreatePathArgs(new[] { new Point(0, 0) }, Matrix.Identity)));
      Assert.False(LocationHelper.CanCreateZone(lLocation, new CreateZoneArgs(ShapeType.Circle, LocationHelper.RectToPoints(0, 0, 1, 1), Matrix.Identity)));
      Assert.False(LocationHelper.CanCreateZone(lLocation, new CreateZoneArgs(ShapeType.Polygon, new[] { new Point(0, 0), new Point(1, 1) }, Matrix.Identity)));
      Assert.False(LocationHelper.CanCreateImage(lLocation, new CreateZoneArgs(ShapeType.Rectangle, new[] { new Point(0, 0), new Point(1, 1), new Point(0, 1) }, Matrix.Identity)));
      Assert.Throws<LocationHelper.ForbiddenLocationOperationException>(() => LocationHelper.CreateZone(lLocation, new CreateZoneArgs(ShapeType.Invalid, new[] { new Point(0, 0) }, Matrix.Identity), null));
      // Only the zone, the path and the shifted zone were added; the rejected and throwing calls
      // created no children.
      Assert.Equal(3, lLocation.Children.Count);
    }

    [Fact]
    public void ZOrderRelocationAndLayerFolderVisibilityAndSelectability()
    {
      var lLocation = NewLocation();
      var lA = NewRectangle(lLocation, 0, 0, 1, 1);
      var lB = NewRectangle(lLocation, 0, 0, 1, 1);
      var lC = NewRectangle(lLocation, 0, 0, 1, 1);
      lA.ZIndex = 7;
      lB.ZIndex = 3;
      lC.ZIndex = 3;
      // The children are renumbered 0, 1, 2 from the bottom. A (7) gets 2; B and C both have 3,
      // and B, earlier in the tree, gets 1 while C gets 0.
      LocationHelper.DistributeZIndices(lLocation);
      Assert.Equal(new double[] { 2, 1, 0 }, new[] { lA.ZIndex, lB.ZIndex, lC.ZIndex });   // ties keep the tree order

      // Two nested layer folders with a zone in the inner one give a three-level tree for the
      // recursive setters below.
      var lLayer = LocationHelper.CreateWorldsItemWrapped<LocationLayerUserFolder>(lLocation, null, false);
      var lInner = LocationHelper.CreateWorldsItemWrapped<LocationLayerUserFolder>(lLayer, null, false);
      var lDeep = NewRectangle(lInner, 0, 0, 1, 1);
      // The third argument is the sibling to place against, and the fourth chooses before (above)
      // or after (below) it, as the calls further down show; with no sibling, B goes on top.
      LocationHelper.RelocateWrapped(new IWorldsItem[] { lB }, lLayer, null, false);
      Assert.Same(lLayer, lB.Parent);
      Assert.True(lB.ZIndex > lInner.ZIndex);                                // on top of its new siblings
      Assert.Equal(new[] { lA, lC }, lLocation.Children.OfType<Zone>());

      LocationHelper.RelocateWrapped(new IWorldsItem[] { lC }, lLocation, lA, false);   // after (below) A
      Assert.True(lC.ZIndex < lA.ZIndex);
      LocationHelper.RelocateWrapped(new IWorldsItem[] { lC }, lLocation, lA, true);    // before (above) A
      Assert.True(lC.ZIndex > lA.ZIndex);

      // Visibility set on the layer reaches every level below it: the inner folder, its zone and
      // the moved zone B.
      LocationHelper.SetRecursiveVisibility(lLayer, VisibilityModes.Preview);
      Assert.Equal(VisibilityModes.Preview, lDeep.Visibility);
      Assert.Equal(VisibilityModes.Preview, lInner.Visibility);
      Assert.Equal(VisibilityModes.Preview, lB.Visibility);
      LocationHelper.SetRecursiveSelectability(lLayer, SelectabilityModes.AlwaysSelectable);
      Assert.Equal(SelectabilityModes.AlwaysSelectable, lDeep.Selectability);
      // A lies outside the layer, so it keeps the default Selectable.
      Assert.Equal(SelectabilityModes.Selectable, lA.Selectability);
      // The deep zone is two folders below the location and still counts as being in the location
      // context.
      Assert.True(LocationHelper.IsInLocationContext(lDeep));
    }

    [Fact]
    public void MatrixRotationBoundingBoxesAndShapeConversions()
    {
      var lLocation = NewLocation();
      var lZone = NewRectangle(lLocation, 10, 20, 100, 50);
      lZone.TransformRotation = 90;
      // With rotation 90 and position 10/20, cos 90 = 0 and sin 90 = 1 give M11 0, M12 1, M21 -1,
      // M22 0 and offset 10/20. The values are rounded because cos 90 is not exactly 0 in floating
      // point.
      var lMatrix = TransformationHelper.BuildMatrix(lZone, true);
      Assert.Equal(new double[] { 0, 1, -1, 0, 10, 20 }, new[] { lMatrix.M11, lMatrix.M12, lMatrix.M21, lMatrix.M22, lMatrix.OffsetX, lMatrix.OffsetY }.Select(v => Math.Round(v, 6)));
      var lRotated = new Vector(1, 0).Rotate(90);
      AssertPoint(0, 1, lRotated.AsPoint());
      // The delta -10/10 equals the point 10/0 turned by 90 degrees to 0/10, minus 10/0.
      AssertPoint(-10, 10, TransformationHelper.CalculateRotationDelta(10, 0, 90).AsPoint());
      // The matrix maps a local x/y to (10 - y, 20 + x), so the 100 by 50 box spans x from 10 - 50
      // = -40 to 10 and y from 20 to 20 + 100 = 120.
      var lBox = LocationHelper.CalcTransformedBoundingBox(lZone, true);
      AssertPoint(-40, 20, lBox.TopLeft);
      AssertPoint(10, 120, lBox.BottomRight);

      Assert.True(LocationHelper.ShapeIsRectangle(lZone));
      var lTriangle = new List<Point> { new Point(0, 0), new Point(10, 0), new Point(0, 10) };
      // 2/2 lies inside the triangle with legs of 10; 6/6 lies beyond its hypotenuse x + y = 10.
      Assert.True(LocationHelper.IsPointInPolygon(lTriangle, new Point(2, 2)));
      Assert.False(LocationHelper.IsPointInPolygon(lTriangle, new Point(6, 6)));
      // The line through 0/0 and 10/0 is the x axis, so the distance of 5/5 from it is its y, 5.
      Assert.Equal(5, LocationHelper.PerpendicularDistance(new Point(0, 0), new Point(10, 0), new Point(5, 5)), 6);
      Assert.True(LocationHelper.IsValidViewRect(new Rect(0.1, 0.1, 0.5, 0.5)));
      // The first rect lies within the unit square; the second fails with a width of 1.2.
      Assert.False(LocationHelper.IsValidViewRect(new Rect(0, 0, 1.2, 1)));

      // The circle is stored as its centre 0/0 and a rim point at 10/0, a radius of 10, which the
      // polygon lengths, the bounding box and the square below are checked against.
      var lCircle = CreateBusinessModelTransaction.CreateModel<Zone>(lLocation, false, null);
      lCircle.ShapeType = ShapeType.Circle;
      lCircle.Vertices.Add(WorldPoint.MakeWorldPoint(0, 0));
      lCircle.Vertices.Add(WorldPoint.MakeWorldPoint(10, 0));
      var lPolygon = LocationHelper.CircleToPolygon(lCircle, 8);
      Assert.Equal(8, lPolygon.Count);
      Assert.All(lPolygon, p => Assert.Equal(10, new Vector(p.X, p.Y).Length, 4));
      Assert.Equal(new Rect(-10, -10, 20, 20), LocationHelper.CalcBoundingBox(lCircle));
      Assert.Equal(new[] { new Point(-10, -10), new Point(10, -10), new Point(10, 10), new Point(-10, 10) }, LocationHelper.CircleToRectangle(lCircle));
      // The 100 by 50 rectangle turns into a centre at its middle 50/25 and a radius of 25, half
      // its shorter side.
      var lBack = LocationHelper.PolygonToCircle(lZone);
      AssertPoint(50, 25, lBack[0]);
      Assert.Equal(25, (lBack[1] - lBack[0]).Length, 4);
      Assert.Equal(new[] { new Point(0, 0), new Point(100, 0), new Point(100, 50), new Point(0, 50) }, LocationHelper.PolygonToRectangle(lZone));

      lZone.TransformRotation = 0;
      // The new points span 5..25 by 5..15. The old position 10/20 plus the box origin 5/5 gives
      // the new position 15/25, the vertices drop by 5/5, and the pivot lands at the middle of the
      // 20 by 10 box.
      LocationHelper.ReplaceWorldPoints(lZone, new List<Point> { new Point(5, 5), new Point(25, 5), new Point(25, 15) });
      Assert.Equal(new[] { new Point(0, 0), new Point(20, 0), new Point(20, 10) }, Vertices(lZone));   // the box starts at 0/0 again
      AssertPoint(15, 25, lZone.Position);                                   // and the shape stays in place
      AssertPoint(10, 5, new Point(lZone.TransformPivotX, lZone.TransformPivotY));
    }

    [Fact]
    public void StylesComeFromTheItemElseTheLocationElseTheProjectSettings()
    {
      var lLocation = NewLocation();
      var lSettings = ModelRepository.Instance.GetModels<ProjectSettingsLocation>().Single();
      // The spot and the location start as Inherited, so the first values come from the settings.
      // The location's own values then win, and finally the spot's own kind wins.
      var lSpot = LocationHelper.CreateSpot(lLocation, new Point(1, 1), null);
      lSettings.SpotStyleKind = SpotStyleKinds.Cross;
      lSettings.SpotStyleSize = LocationMarkerSizes.Small;
      lSpot.SpotStyleKind = SpotStyleKinds.Inherited;
      lSpot.SpotStyleSize = LocationMarkerSizes.Inherited;
      Assert.Equal(SpotStyleKinds.Cross, lSpot.GetEffectiveSpotStyleKind());
      Assert.Equal(LocationMarkerSizes.Small, lSpot.GetEffectiveSpotStyleSize());
      lLocation.SpotStyleKind = SpotStyleKinds.Flag;
      lLocation.SpotStyleSize = LocationMarkerSizes.Medium;
      Assert.Equal(SpotStyleKinds.Flag, lSpot.GetEffectiveSpotStyleKind());
      Assert.Equal(LocationMarkerSizes.Medium, lSpot.GetEffectiveSpotStyleSize());
      lSpot.SpotStyleKind = SpotStyleKinds.Cross;
      Assert.Equal(SpotStyleKinds.Cross, lSpot.GetEffectiveSpotStyleKind());

      // The link mixes levels: its kind falls through the location to the settings (Minimal),
      // while its size stops at the location (Small).
      var lLink = LocationHelper.CreateLink(lLocation, new Point(2, 2), null);
      lSettings.LinkStyleKind = LinkStyleKinds.Minimal;
      lLink.LinkStyleKind = LinkStyleKinds.Inherited;
      lLink.LinkStyleSize = LocationMarkerSizes.Inherited;
      lLocation.LinkStyleSize = LocationMarkerSizes.Small;
      Assert.Equal(LinkStyleKinds.Minimal, lLink.GetEffectiveLinkStyleKind());
      Assert.Equal(LocationMarkerSizes.Small, lLink.GetEffectiveLinkStyleSize());
    }

    /// <summary>
    /// Writes a blank PNG of the given size into the assets directory and creates an asset whose
    /// file name points at it, so that the asset manager has an image size to read. System.IO.Path
    /// is written in full because Path here names the worlds path type.
    /// </summary>
    private static Asset NewImageFile(Project aProject, string aAssetsDir, string aFile, int aWidth, int aHeight)
    {
      using (var lBitmap = new System.Drawing.Bitmap(aWidth, aHeight))
        lBitmap.Save(System.IO.Path.Combine(aAssetsDir, aFile), System.Drawing.Imaging.ImageFormat.Png);
      var lAsset = NewAsset(aProject, aFile, new Color(1, 1, 1, 1));
      lAsset.AssetFilename = aFile;
      return lAsset;
    }

    [Fact]
    public void ImageCommandsClearTheCropSwapTheImageAndResetTheAspect()
    {
      var lLocation = NewLocation(out Project lProject);
      // A unique temporary project directory with an Assets subfolder holds the image files; the
      // asset manager is started on it inside the try, so Stop always runs.
      string lProjectDir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "worlds-" + Guid.NewGuid().ToString("N"));
      string lAssetsDir = System.IO.Path.Combine(lProjectDir, "Assets");
      System.IO.Directory.CreateDirectory(lAssetsDir);
      var lMap = NewImageFile(lProject, lAssetsDir, "map.png", 200, 100);
      var lOther = NewImageFile(lProject, lAssetsDir, "other.png", 50, 50);
      var lNoFile = NewAsset(lProject, "NoFile", new Color(1, 1, 1, 1));
      var lImage = NewImage(lLocation, lMap);
      lImage.Position = new Point(100, 100);
      lImage.CachedImageWidth = 200;
      lImage.CachedImageHeight = 100;
      // The image shows the middle part of a 200 by 100 picture: the clip rect 0.25/0.25 of size
      // 0.5 covers 50..150 by 25..75.
      lImage.ClipRect = new Rect(0.25, 0.25, 0.5, 0.5);
      lImage.TransformPivotX = 50;
      lImage.TransformPivotY = 25;
      try
      {
        AssetManager.Start(lProjectDir);
        Assert.True(LocationHelper.CanExecuteClearClipRect(lImage));
        // Clearing the crop grows the vertices to the whole picture and moves the position back by
        // the clipped-off 50/25, from 100/100 to 50/75. The pivot moves by the same amount, from
        // 50/25 to 100/50.
        LocationHelper.ExecuteClearClipRect(lImage);
        Assert.Equal(new[] { new Point(0, 0), new Point(200, 0), new Point(200, 100), new Point(0, 100) }, Vertices(lImage));
        AssertPoint(50, 75, lImage.Position);                                // the visible part stays in place
        Assert.Equal(LocationHelper.NoClipRect, lImage.ClipRect);
        AssertPoint(100, 50, new Point(lImage.TransformPivotX, lImage.TransformPivotY));
        Assert.False(LocationHelper.CanExecuteClearClipRect(lImage));

        // A Y axis scale of 3 against an X axis scale of 1 distorts the aspect. The horizontal
        // reset brings Y back to the X scale of 1, and the vertical reset brings X up to the Y
        // scale of 3.
        lImage.TransformYAxisY = 3;                                          // stretched
        Assert.True(LocationHelper.CanExecuteResetAspectHorizontal(lImage));
        LocationHelper.ExecuteResetAspectHorizontal(lImage);
        Assert.Equal(new[] { 1.0, 0, 0, 1 }, new[] { lImage.TransformXAxisX, lImage.TransformXAxisY, lImage.TransformYAxisX, lImage.TransformYAxisY });
        lImage.TransformYAxisY = 3;
        LocationHelper.ExecuteResetAspectVertical(lImage);
        Assert.Equal(new[] { 3.0, 0, 0, 3 }, new[] { lImage.TransformXAxisX, lImage.TransformXAxisY, lImage.TransformYAxisX, lImage.TransformYAxisY });

        Assert.False(LocationHelper.ExecuteChangeImage(lImage, lNoFile));    // its size cannot be read
        Assert.Equal(lMap.Id, lImage.ImageAsset.CurrentModel.Id);
        // A failed change returns false and keeps the map asset; the 50 by 50 file can be read, so
        // this swap goes through.
        Assert.True(LocationHelper.ExecuteChangeImage(lImage, lOther));
        Assert.Equal(lOther.Id, lImage.ImageAsset.CurrentModel.Id);
      }
      finally
      {
        // Stops the asset manager started in the try, even when an assertion has failed, because
        // it is reached through static calls beyond this test.
        AssetManager.Stop();
      }
    }
  }
}
