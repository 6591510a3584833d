namespace Util
{
    public static class Math
    {
        /// <summary>
        /// Returns the distance from pointC to the line through pointA and pointB; when isSegment
        /// is true, to the segment A-B, so a foot beyond either end gives the distance to that end.
        /// </summary>
        public static double LineToPointDistance2D(double[] pointA, double[] pointB, double[] pointC, bool isSegment)
        {
            double dx = pointB[0] - pointA[0], dy = pointB[1] - pointA[1];
            double cx = pointC[0] - pointA[0], cy = pointC[1] - pointA[1];
            // Foot of the perpendicular as a fraction of A-B, held to the segment's ends if asked
            double t = (cx * dx + cy * dy) / (dx * dx + dy * dy);
            if (isSegment)
                t = System.Math.Max(0.0, System.Math.Min(1.0, t));
            double ex = cx - t * dx, ey = cy - t * dy;
            return System.Math.Sqrt(ex * ex + ey * ey);
        }
    }
}
