// Stand-in for MIConvexHull, which no registry here serves: only the members TSPGraph calls,
// handing the 2-D hull itself on to NetTopologySuite.
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Geometries;

namespace MIConvexHull
{
    public class DefaultVertex
    {
        public double[] Position;
    }

    public class ConvexHull
    {
        public List<DefaultVertex> Points;

        /// <summary>
        /// Returns the hull's corner points, each once: the ring's closing repeat is dropped, and
        /// points on a hull edge are not corners.
        /// </summary>
        public static ConvexHull Create(IList<double[]> data)
        {
            var coordinates = data.Select(p => new Coordinate(p[0], p[1])).ToArray();
            var hull = new NetTopologySuite.Algorithm.ConvexHull(coordinates, new GeometryFactory()).GetConvexHull();
            return new ConvexHull
            {
                Points = hull.Coordinates.Distinct().Select(c => new DefaultVertex { Position = new[] { c.X, c.Y } }).ToList()
            };
        }
    }
}
