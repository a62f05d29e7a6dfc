/*
 * Provides 2D rotation helpers on WPF Vector, Point and Matrix. Rotate and both
 * CalculateRotationDelta overloads use the rotation formula x' = cos·x − sin·y, y' = sin·x +
 * cos·y, with the angle given in degrees. BuildMatrix applies the same formula to a model's
 * transform axes and can add the model's position as the offset.
 */
using System;
using System.Windows;
using Elravo.ModelFramework;

namespace ZenreLio.Worlds.Tools
{
    public static class TransformationHelper
    {
        /// <summary>
        /// Vector is a struct, so the caller's variable is left unchanged and the rotated value is
        /// returned. For example, (1, 0) rotated by 90 degrees gives about (0, 1).
        /// </summary>
        public static Vector Rotate(this Vector aVector, double aDegree)
        {
            // convert degree to radian
            var rad = aDegree / 180 * Math.PI;
            var cos = Math.Cos(rad);
            var sin = Math.Sin(rad);

            var x = aVector.X;
            var y = aVector.Y;

            aVector.X = cos * x - sin * y;
            aVector.Y = sin * x + cos * y;

            return aVector;
        }

        public static Vector CalculateRotationDelta(double aPosX, double aPosY, double aDegrees)
        {
            // convert degree to radian
            var rad = aDegrees / 180 * Math.PI;
            return CalculateRotationDelta(aPosX, aPosY, Math.Cos(rad), Math.Sin(rad));
        }

        /// <summary>
        /// Returns how far the point moves, not where it ends up. Rotating (10, 0) by 90 degrees
        /// lands at about (0, 10), so the delta is about (−10, 10). Taking cos and sin directly
        /// lets a caller compute them once for many points.
        /// </summary>
        public static Vector CalculateRotationDelta(double aPosX, double aPosY, double aCos, double aSin)
        {
            // calculate new position
            var newPosX = aCos * aPosX - aSin * aPosY;
            var newPosY = aSin * aPosX + aCos * aPosY;

            // calculate delta
            return new Vector(newPosX - aPosX, newPosY - aPosY);
        }

        public static Vector AsVector(this Point aPoint)
        {
            return new Vector(aPoint.X, aPoint.Y);
        }

        public static Point AsPoint(this Vector aPoint)
        {
            return new Point(aPoint.X, aPoint.Y);
        }

        /// <summary>
        /// Returns an identity matrix for models that are not DiagramItems. Otherwise the model
        /// must also implement ICTransform, because the cast below is unchecked.
        /// </summary>
        public static System.Windows.Media.Matrix BuildMatrix(IModelWithTransform aModel, bool aTranslate)
        {
            var diagramModel = aModel as DiagramItem;
            if (diagramModel == null)
            {
                return new System.Windows.Media.Matrix();
            }

            var transform = (ICTransform)aModel;

            // convert degree to radian
            var rad = transform.TransformRotation / 180 * Math.PI;
            var cos = Math.Cos(rad);
            var sin = Math.Sin(rad);

            var xAxisX = cos * transform.TransformXAxisX - sin * transform.TransformXAxisY;
            var xAxisY = sin * transform.TransformXAxisX + cos * transform.TransformXAxisY;
            var yAxisX = cos * transform.TransformYAxisX - sin * transform.TransformYAxisY;
            var yAxisY = sin * transform.TransformYAxisX + cos * transform.TransformYAxisY;

            var posX = diagramModel.Position.X;
            var posY = diagramModel.Position.Y;

            // Each row is one rotated axis: the first row is the x axis and the second the y axis.
            // With aTranslate false the offsets are zero, leaving only rotation and the axes'
            // scale or skew.
            return new System.Windows.Media.Matrix(xAxisX, xAxisY, yAxisX, yAxisY, aTranslate ? posX : 0, aTranslate ? posY : 0);
        }
    }
}
