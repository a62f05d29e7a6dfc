/*
 * Bundles what the ui needs to create a text: a rectangle zone with a top-left position, world
 * points, transform and optional size. Each constructor passes null points to the base and sets
 * WorldPoints afterwards.
 */
using ZenreLio.Assets;
using System.Windows;
using System.Windows.Media;

namespace ZenreLio.Worlds.Tools {
  /// <summary>
  /// class containing the information necessary to create a text in the ui.
  /// </summary>
  public class CreateTextArgs : CreateZoneArgs {
    public CreateTextArgs( Point aTopLeftPoint, Matrix aTransform )
      : base(ShapeType.Rectangle, null, aTransform ) {
      this.Position = aTopLeftPoint;
      this.Transform = aTransform;
      // Without a given size, the outline is a placeholder 10 by 10 rectangle at the given corner.
      this.WorldPoints = LocationHelper.RectToPoints( aTopLeftPoint.X, aTopLeftPoint.Y, 10, 10 );
    }

    public CreateTextArgs( Point aTopLeftPoint, Point[] aWorldPoints, Matrix aTransform, double aWidth, double aHeight )
      : base(ShapeType.Rectangle, null, aTransform ) {
      this.Position = aTopLeftPoint;
      this.Transform = aTransform;
      this.WorldPoints = aWorldPoints;
      this.Width = aWidth;
      this.Height = aHeight;
    }

    #region Properties
    public Point Position { get; protected set; }
    /// <summary>
    /// Width and Height stay null when the one-point constructor is used.
    /// </summary>
    public double? Width { get; private set; }
    public double? Height { get; private set; }
    #endregion
  }
}
