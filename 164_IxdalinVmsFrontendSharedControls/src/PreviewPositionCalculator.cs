/*
 * Computes where a preview rectangle sits so that it lies just outside a circle of hotspotRadius
 * around the origin, in the direction of an azimuth in degrees. The corner case, where a rectangle
 * corner touches the circle, is tried first. Otherwise the case where the nearest edge touches is
 * used. The result is the rectangle centred on the solved vector.
 */
using System;
using System.Windows;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl
{
    public static class PreviewPositionCalculator
    {
        public static Rect GetPreviewRectangle(double hotspotRadius, double previewWidth, double previewHeight, double azimuth)
        {
            double azimuthInRad = azimuth * Math.PI / 180;
            double azimuthTg = Math.Tan(azimuthInRad);

            double halfHeight = previewHeight / 2;
            double halfWidth = previewWidth / 2;

            Vector position = SolveCorners(hotspotRadius, halfWidth, halfHeight, azimuthInRad, azimuthTg)
                ?? SolveEdges(hotspotRadius, halfWidth, halfHeight, azimuthInRad, azimuthTg);

            return new Rect(position.X - halfWidth, position.Y - halfHeight, previewWidth, previewHeight);
        }

        private static Vector? SolveCorners(double radius, double halfWidth, double halfHeight, double azimuthRad, double azimuthTan)
        {
            // The corner (|tan| * y - halfWidth, y - halfHeight) is put on the circle of the given
            // radius, and the resulting quadratic in y is solved. The larger root magnitude is
            // kept, giving the far solution.
            double a = 1 + azimuthTan * azimuthTan;
            double b = -2 * (Math.Abs(azimuthTan) * halfWidth + halfHeight);
            double c = halfHeight * halfHeight + halfWidth * halfWidth - radius * radius;

            double discriminant = b * b - 4 * a * c;
            if (discriminant >= 0)
            {
                double sqrtDiscriminant = Math.Sqrt(discriminant);
                var result1 = (-b + sqrtDiscriminant) / (2 * a);
                var result2 = (-b - sqrtDiscriminant) / (2 * a);

                var result = Math.Max(Math.Abs(result1), Math.Abs(result2));
                double x = azimuthTan * result;

                // The corner solution holds only when the center lies beyond both the half height
                // and the half width, meaning the corner is the rectangle's nearest point to the
                // circle.
                if (Math.Abs(result) >= halfHeight && Math.Abs(x) >= halfWidth)
                {
                    if (Math.Cos(azimuthRad) >= 0)
                    {
                        return new Vector(-x, result);
                    }
                    return new Vector(x, -result);
                }
            }
            return null;
        }

        private static Vector SolveEdges(double hotspotRadius, double halfWidth, double halfHeight, double azimuthRad, double azimuthTan)
        {
            // x0/y0 place the center where a horizontal edge touches the circle, and x1/y1 where a
            // vertical edge does. For example, azimuth 0, radius 50 and a 40x20 preview give (0,
            // 60), so the rectangle (-20, 50, 40, 20) touches the circle at y = 50. At azimuth 90
            // the tangent is huge, so the second branch gives x = -(halfWidth + radius).
            double x0 = azimuthTan * (halfHeight + hotspotRadius);
            double y0 = halfHeight + hotspotRadius;

            double x1 = (halfWidth + hotspotRadius) / azimuthTan;
            double y1 = halfWidth + hotspotRadius;

            if (Math.Abs(x0) < Math.Abs(y1))
            {
                double cosAzimuth = Math.Cos(azimuthRad);
                return new Vector(cosAzimuth > 0 ? -x0 : x0, cosAzimuth > 0 ? y0 : -y0);
            }
            double sinAzimuth = Math.Sin(azimuthRad);
            return new Vector(sinAzimuth > 0 ? -y1 : y1, sinAzimuth > 0 ? x1 : -x1);
        }
    }
}
