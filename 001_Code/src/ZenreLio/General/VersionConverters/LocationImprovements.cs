/*
 * Helpers for a version-converter custodian pass that give upgraded location items a translucent
 * fill, a thin outline matching the fill, and a transform pivot at the centre of the shape. Each
 * helper first checks for a second interface and does nothing when the item lacks it.
 */
namespace ZenreLio.General.VersionConverters
{
    using System.Windows;
    using Elravo.ModelFramework;
    using Elravo.ModelFramework.Serialization;
    using Elravo.ModelFramework.Types;
    using Elravo.ModelFramework.VersionConversion;
    using ZenreLio.Worlds;
    using ZenreLio.Worlds.Tools;
    using Elravo.Tools.StaticUtils;

    internal static class LocationImprovements
    {
        public static void UpdateFill(IWorldsItem aItem)
        {
            var fillItem = aItem as ICBackgroundColor;
            if (fillItem == null)
            {
                return;
            }

            var col = fillItem.BackgroundColor;
            // An alpha of 0.4 gives the fill 40% opacity and leaves its red, green and blue
            // channels as they were.
            col.Alpha = 0.4f;

            // force custodian
            fillItem.BackgroundColor = col;
        }

        public static void UpdateOutline(ICOutline aItem)
        {
            var fillItem = aItem as ICBackgroundColor;
            if (fillItem == null)
            {
                return;
            }

            // The outline reuses the fill's colour at full opacity. For example, a red fill at
            // alpha 0.4 yields a red outline at alpha 1.0 with size 1.
            aItem.OutlineSize = 1;
            aItem.OutlineColor = new Color(fillItem.BackgroundColor) { Alpha = 1.0f };
        }

        public static void SetupTransformPivot(ICTransform aItem)
        {
            var shapeItem = aItem as ICShape;
            if (shapeItem == null)
            {
                return;
            }

            Rect box = LocationHelper.CalcBoundingBox(shapeItem.Vertices, shapeItem.ShapeType == ShapeType.Circle);
            // The pivot is relative to the bounding box, so an 80×40 box gives a pivot of (40,
            // 20); circles are flagged so the box is computed for the circle shape.
            aItem.TransformPivotX = box.Width / 2.0;
            aItem.TransformPivotY = box.Height / 2.0;
        }
    }
}
