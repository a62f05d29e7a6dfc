using System.Windows;
using System.Windows.Media;

namespace ZenreLio.Worlds.Tools {
  /// <summary>
  /// class containing the arguments necessary to create a path in the user interface.
  /// </summary>
  public class CreatePathArgs  {
    /// <summary>
    /// The array is kept as passed, not copied. Later changes by the caller show through
    /// WorldPoints.
    /// </summary>
    private readonly Point[] mWorldPoints;
    private readonly Matrix mTransform;

    /// <summary>
    /// A path has only points and a transform, no base shape type.
    /// </summary>
    public CreatePathArgs( Point[] aWorldPoints, Matrix aTransform ) {
      mWorldPoints = aWorldPoints;
      mTransform = aTransform;
    }

    /// <summary>
    /// world coordinate points that make up the zone.
    /// </summary>
    public Point[] WorldPoints {
      get { return mWorldPoints; }
    }

    /// <summary>
    /// transformation that is necessary to convert model world coordinates into ui coordinates.
    /// use this to convert the parameter to a zone back into model space (because you can't translate
    /// to z-coords.
    /// </summary>
    public Matrix Transform {
      get { return mTransform; }
    }
  }
}
