using System.Windows;
using System.Windows.Media;

namespace ZenreLio.Worlds.Tools {
  /// <summary>
  /// class containing the arguments necessary to create a zone in the user interface.
  /// </summary>
  public class CreateZoneArgs {
    /// <summary>
    /// The points may be null here. Derived classes pass null and set WorldPoints themselves
    /// afterwards.
    /// </summary>
    public CreateZoneArgs( ShapeType aType, Point[] aWorldPoints, Matrix aTransform ) {
      ShapeType = aType;
      WorldPoints = aWorldPoints;
      Transform = aTransform;
    }

    /// <summary>
    /// world coordinate points that make up the zone.
    /// </summary>
    public Point[] WorldPoints { get; protected set; }

    /// <summary>
    /// the shape type (the base shape) this zone should be created with.
    /// </summary>
    public ShapeType ShapeType { get; protected set; }

    /// <summary>
    /// transformation that is necessary to convert model world coordinates into ui coordinates.
    /// use this to convert the parameter to a zone back into model space (because you can't translate
    /// to z-coords.
    /// </summary>
    public Matrix Transform { get; protected set; }
  }
}
