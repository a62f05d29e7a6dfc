using ZenreLio.Assets;
using System.Windows;
using System.Windows.Media;

namespace ZenreLio.Worlds.Tools {
  /// <summary>
  /// class containing the information necessary to create a location image in the ui.
  /// </summary>
  public class CreateLocationImageArgs : CreateZoneArgs {
    /// <summary>
    /// creates a new instance of the CreateLocationImageArgs class.
    /// </summary>
    /// <param name="aTopLeftPoint">position of drawn image.</param>
    /// <param name="aTransform">transformation </param>
    /// <param name="aReferencedAsset">the asset this model should point to.</param>
    /// <param name="aWidth"></param>
    /// <param name="aHeight"></param>
    public CreateLocationImageArgs( Point aTopLeftPoint, Matrix aTransform, Asset aReferencedAsset, int aWidth, int aHeight )
      : base(ShapeType.Rectangle, null, aTransform) {
      // The base gets null points; the rectangle is filled in below.
      ReferencedAsset = aReferencedAsset;
      Width = aWidth;
      Height = aHeight;
      // Rectangle spanned from the top-left point and the size. For example, (10,20) with 100x50
      // spans to (110,70).
      WorldPoints = LocationHelper.RectToPoints( aTopLeftPoint.X, aTopLeftPoint.Y, aWidth, aHeight );
    }

    #region Properties
    /// <summary>
    /// the asset the created location image should point to, if it is not null.
    /// </summary>
    public Asset ReferencedAsset { get; private set; }

    /// <summary>
    /// Whole units only, unlike text args, which take doubles.
    /// </summary>
    public int Width { get; private set; }
    public int Height { get; private set; }
    #endregion
  }
}
