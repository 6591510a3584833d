/*
 * Computes numeric features of a point set held in V, keyed 1..Vertices, and appends them as
 * strings to Features in the same order as FeatureNames. CalculateFeatures builds one kd-tree,
 * then for each neighbour count k builds the directed k-nearest-neighbour graph in NNEdge and
 * vInfo. It records in-degree statistics, then hands that graph to CountComponents, which counts
 * strongly connected components (an iterative Tarjan search driven by SearchStack frames) and
 * weakly connected components (a breadth-first search). AddGeometricFeatures then adds angle and
 * convex hull features. Vertices and V must be filled before CalculateFeatures is called.
 */
using System.Globalization;
using System.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using MIConvexHull;
using MyMath = Util.Math;

namespace TSP_CalcFtrs
{
    internal class TSPGraph
    {
        /// <summary>
        /// Doubles are written with this format so the decimal separator is "." whatever the
        /// current culture; the integer features use plain ToString().
        /// </summary>
        private static NumberFormatInfo nfi = new NumberFormatInfo { NumberDecimalSeparator = "." };

        /// <summary>
        /// Number of points; CalculateFeatures reads V[1] through V[Vertices], so every key in that
        /// range must exist or the lookup throws.
        /// </summary>
        public int Vertices;
        public Dictionary<int, PointF> V = new Dictionary<int, PointF>();

        public static string[] FeatureNames;
        /// <summary>
        /// Builds the column names to match the order in which CalculateFeatures appends values: 7
        /// neighbour settings × 37 templates, then the 26 geometric names, for 285 names in all.
        /// </summary>
        static TSPGraph()
        {
            List<string> names = new List<string>();

            FeatureNames = new string[]
            {
                "nn2angle-min", "nn2angle-avg", "nn2angle-max", "nn2angle-Mdeg", "nn2angle-std", "nn2angle-skew", 
                "nn2cosangle-min", "nn2cosangle-avg", "nn2cosangle-max", "nn2cosangle-Mdeg", "nn2cosangle-std", "nn2cosangle-skew",
                "hullarea", "hullpoints", "hulledge-min", "hulledge-avg", "hulledge-max", "hulledge-Mdeg", "hulledge-std", "hulledge-skew",
                "hulldist-min", "hulldist-avg", "hulldist-max", "hulldist-Mdeg", "hulldist-std", "hulldist-skew"               
            };

            // Labels for the seven neighbour counts, in the same order as the NN array in
            // CalculateFeatures, which computes the counts these labels describe.
            List<object> NNs = new List<object> { 3, 5, 7, "N^1/3", "2(N^1/3)", "0.5(N^1/2)", "N^1/2" };
            string[] NNFeatures =
            {                
                "nn{0}-mindeg", "nn{0}-maxdeg", "nn{0}-q1deg", "nn{0}-Mdeg", "nn{0}-q3deg", "nn{0}-avg", "nn{0}-std", "nn{0}-skew", 
                "nn{0}-sc", "nn{0}-sc-n", "nn{0}-wc", "nn{0}-wc-n", "nn{0}-sc/wc",
                "nn{0}-sc-min", "nn{0}-sc-min-n", "nn{0}-sc-max", "nn{0}-sc-max-n", "nn{0}-sc-avg", "nn{0}-sc-avg-n", 
                "nn{0}-sc-M", "nn{0}-sc-M-n", "nn{0}-sc-std", "nn{0}-sc-std-n", "nn{0}-sc-skew", "nn{0}-sc-skew-n",
                "nn{0}-wc-min", "nn{0}-wc-min-n", "nn{0}-wc-max", "nn{0}-wc-max-n", "nn{0}-wc-avg", "nn{0}-wc-avg-n",
                "nn{0}-wc-M", "nn{0}-wc-M-n", "nn{0}-wc-std", "nn{0}-wc-std-n", "nn{0}-wc-skew", "nn{0}-wc-skew-n"
            };

            // Each template is formatted with each label, giving names such as "nn3-mindeg" and
            // "nn2(N^1/3)-mindeg", grouped by label.
            foreach (object nn in NNs)
                foreach (string ftr in NNFeatures)
                    names.Add(string.Format(ftr, nn));

            // The geometric names from the first assignment go after all neighbour names, because
            // AddGeometricFeatures runs after the neighbour loop.
            names.AddRange(FeatureNames);
            FeatureNames = names.ToArray();
        }

        public List<string> Features = new List<string>();

        /// <summary>
        /// Appends the neighbour-graph features for each k in NN, then the geometric features,
        /// using one kd-tree for all queries.
        /// </summary>
        internal void CalculateFeatures()
        {
            // Make basic kd tree
            double[,] data = new double[Vertices, 2];
            // Each kd-tree point is tagged with its vertex key, so query results can index V,
            // vInfo and NNEdge directly.
            int[] kdID = new int[Vertices];
            for (int i = 1; i <= Vertices; i++)
            {
                data[i - 1, 0] = V[i].X;
                data[i - 1, 1] = V[i].Y;
                kdID[i - 1] = i;
            }

            alglib.kdtree kdtree = null;
            // Two coordinates, no extra values, norm type 2 (Euclidean distance in alglib).
            alglib.kdtreebuildtagged(data, kdID, 2, 0, 2, out kdtree);

            // The last four counts depend on Vertices; for Vertices = 100 they are (int)4.64 = 4,
            // (int)9.28 = 9, (int)5.0 = 5 and 10. The exponent 0.3333 falls just short of a third,
            // so a perfect cube can truncate one lower.
            int[] NN = new int[] { 3, 5, 7, 0, 0, 0, 0 };
            NN[3] = (int)Math.Pow(Vertices, 0.3333);
            NN[4] = (int)(2 * Math.Pow(Vertices, 0.3333));
            NN[5] = (int)(0.5 * Math.Pow(Vertices, 0.5));
            NN[6] = (int)Math.Pow(Vertices, 0.5);
            foreach (int nearestN in NN)
            {
                // A count of 0 or 1 adds no features for that entry.
                if (nearestN <= 1)
                    continue;
                // In-degree counts start again from zero for each k.
                for (int i = 1; i <= Vertices; i++)
                    vInfo[i] = new VertexInfo();
                int[] nnResults = new int[nearestN];
                for (int i = 1; i <= Vertices; i++)
                {
                    // Self-matches are left out, so the result holds nearestN other points.
                    alglib.kdtreequeryknn(kdtree, new double[] { V[i].X, V[i].Y }, nearestN, false);
                    alglib.kdtreequeryresultstags(kdtree, ref nnResults);
                    // The previous k's edge list for vertex i is replaced, so CountComponents
                    // always sees the current k's graph.
                    NNEdge[i] = nnResults.ToList();

                    // Update number of in edges for the vertices
                    for (int j = 0; j < nnResults.Length; j++)
                    {
                        // Counts in-edges: how many vertices list this one among their nearest
                        // neighbours. When every query returns nearestN tags, the counts add up to
                        // Vertices × nearestN.
                        vInfo[nnResults[j]].NearestNeighbourCount++;
                    }
                }

                // Features associated with number of in-edges
                int mindeg = Vertices, maxdeg = 0;
                List<int> nndeg = new List<int>();
                for (int i = 1; i <= Vertices; i++)
                {
                    mindeg = Math.Min(mindeg, vInfo[i].NearestNeighbourCount);
                    maxdeg = Math.Max(maxdeg, vInfo[i].NearestNeighbourCount);
                    nndeg.Add(vInfo[i].NearestNeighbourCount);
                }

                Features.Add(mindeg.ToString());
                Features.Add(maxdeg.ToString());

                nndeg.Sort();
                // Quartiles are read from the sorted degrees by index; for 10 vertices the indices
                // are 2, 5 and 7.
                Features.Add(nndeg[nndeg.Count / 4].ToString());
                Features.Add(nndeg[nndeg.Count / 2].ToString());
                Features.Add(nndeg[(nndeg.Count * 3) / 4].ToString());

                var nni = CalculateStatistics(nndeg.Select(x => (double)x), 1.0);
                Features.Add(nni.Avg.ToString(nfi));
                Features.Add(nni.Std.ToString(nfi));
                Features.Add(nni.Skew.ToString(nfi));

                // Transitive closure of NNEdge (to find strongly connected components) and NNEdge regardless of direction (to find weakly (?) connected components)
                CountComponents();
            }

            // The geometric features use only the kd-tree and V, so they do not depend on the last
            // k's graph.
            AddGeometricFeatures(kdtree);
        }
        
        /// <summary>
        /// Mean, population standard deviation and skewness returned by CalculateStatistics.
        /// </summary>
        internal struct Statistics
        {
            public double Avg;
            public double Std;
            public double Skew;
        }

        /// <summary>
        /// Returns mean, population standard deviation and skewness from running sums of values
        /// divided by norm; with no values all three stay zero, and with no spread the skewness does.
        /// </summary>
        internal Statistics CalculateStatistics(IEnumerable<double> values, double norm)
        {
            Statistics stats = new Statistics();

            // Running sums of x, x² and x³, which are enough to give all three moments in one
            // pass.
            double x1 = 0.0;
            double x2 = 0.0;
            double x3 = 0.0;
            int count = 0;
            foreach (double val in values)
            {
                double x = val / norm;
                x1 += x;
                x2 += x * x;
                x3 += x * x * x;
                count++;
            }

            if (count > 0)
            {
                stats.Avg = x1 / count;
                // Population variance from the sums; for equal values rounding can leave it slightly
                // off zero either way, which the next line sets to zero before the square root.
                double variance = (x2 - (x1 * x1) / count) / count;
                if (Math.Abs(variance) < stats.Avg * stats.Avg * 1.0e-10) variance = 0.0;
                stats.Std = Math.Sqrt(variance);
                // Expands the sum of (x − mean)³ from the three sums; dividing by count × Std³
                // gives the skewness. For values 0, 0, 3: sums 3, 9, 27, mean 1, variance 2,
                // numerator 27 − 27 + 9 − 3 = 6, skew 6 / (3 × 2.83) ≈ 0.71.
                stats.Skew = x3 - 3.0 * x2 * stats.Avg + 3.0 * x1 * Math.Pow(stats.Avg, 2) - count * Math.Pow(stats.Avg, 3);
                if (stats.Skew != 0) 
                    stats.Skew = stats.Std > 0 ? stats.Skew / (count * Math.Pow(stats.Std, 3)) : 0.0;
            }

            return stats;
        }
        
        /// <summary>
        /// Adds, in order, six statistics for the angle at each vertex between its two nearest
        /// neighbours, six for its cosine, hull area and hull point share, six for hull edge
        /// lengths, and six for distances from interior points to the hull.
        /// </summary>
        private void AddGeometricFeatures(alglib.kdtree kdtree)
        {
            int[] result = new int[2];
            List<double> angles = new List<double>();
            List<double> cosangles = new List<double>();
            for (int i = 1; i <= Vertices; i++)
            {
                // Asking for two neighbours with self-matches left out, so result[0] and result[1]
                // are two other points.
                alglib.kdtreequeryknn(kdtree, new double[] { V[i].X, V[i].Y }, 2, false);
                alglib.kdtreequeryresultstags(kdtree, ref result);

                // Both neighbour keys index V directly because the tags are vertex keys.
                int n1 = result[0], n2 = result[1];
                var ptMe = V[i];
                var pt1 = V[n1];
                var pt2 = V[n2];
                PointF toPt1 = new PointF(pt1.X - ptMe.X, pt1.Y - ptMe.Y);
                PointF toPt2 = new PointF(pt2.X - ptMe.X, pt2.Y - ptMe.Y);

                // Cosine of the angle at ptMe: the dot product of the two neighbour vectors
                // divided by the product of their lengths.
                double cosTheta = (toPt1.X * toPt2.X + toPt1.Y * toPt2.Y) / 
                                  Math.Sqrt((toPt1.X * toPt1.X + toPt1.Y * toPt1.Y) * (toPt2.X * toPt2.X + toPt2.Y * toPt2.Y));
                // Rounding can put neighbours in line just past -1 or 1, where Acos gives NaN
                cosTheta = Math.Max(-1.0, Math.Min(1.0, cosTheta));
                cosangles.Add(cosTheta);
                // Math.Max and Math.Min pass NaN through, so this branch is reached only when the
                // cosine was already NaN before clamping.
                if(double.IsNaN(Math.Acos(cosTheta)))
                    MessageBox.Show("oops ");
                angles.Add(Math.Acos(cosTheta));
            }
            // Sorting is needed because the median is read by index at Count / 2.
            angles.Sort();
            double min = angles.Min();
            double max = angles.Max();
            double median = angles[angles.Count / 2];
            var stats = CalculateStatistics(angles, 1.0);
            Features.Add(min.ToString(nfi)); 
            Features.Add(stats.Avg.ToString(nfi));
            Features.Add(max.ToString(nfi));
            Features.Add(median.ToString(nfi));
            Features.Add(stats.Std.ToString(nfi));
            Features.Add(stats.Skew.ToString(nfi));
            cosangles.Sort();
            min = cosangles.Min();
            max = cosangles.Max();
            median = cosangles[cosangles.Count / 2];
            stats = CalculateStatistics(cosangles, 1.0);
            Features.Add(min.ToString(nfi));
            Features.Add(stats.Avg.ToString(nfi));
            Features.Add(max.ToString(nfi));
            Features.Add(median.ToString(nfi));
            Features.Add(stats.Std.ToString(nfi));
            Features.Add(stats.Skew.ToString(nfi));

            /////////////////////////
            // Now convex hull stuff
            var lsVertices = V.Values.Select(pt => new double[] { pt.X, pt.Y }).ToList();

            // Bounding box of all points, used to scale the hull work into the unit square.
            double xmin = double.MaxValue, xmax = double.MinValue, ymin = double.MaxValue, ymax = double.MinValue;
            for (int i = 0; i < lsVertices.Count; i++)
            {
                if (lsVertices[i][0] < xmin) xmin = lsVertices[i][0];
                if (lsVertices[i][1] < ymin) ymin = lsVertices[i][1];
                if (lsVertices[i][0] > xmax) xmax = lsVertices[i][0];
                if (lsVertices[i][1] > ymax) ymax = lsVertices[i][1];
            }
            // A scale factor stays 1 when all points share that coordinate, so that axis only
            // shifts to 0; otherwise, for x from 2 to 6, the factor is 0.25 and x = 4 maps to 0.5.
            double xrange = 1.0, yrange = 1.0;
            if(xmax - xmin > 0) xrange = 1.0/(xmax-xmin);
            if(ymax - ymin > 0) yrange = 1.0/(ymax-ymin);

            for (int i = 0; i < lsVertices.Count; i++)
            {
                lsVertices[i][0] = xrange * (lsVertices[i][0] - xmin);
                lsVertices[i][1] = yrange * (lsVertices[i][1] - ymin);
            }

            // The hull is built from the scaled coordinates, so area, edge lengths and distances
            // are all in unit-square units.
            var cvxHull = ConvexHull.Create(lsVertices);
            var vertices = cvxHull.Points.ToList();
            // Sorting by x puts a leftmost hull point first; it becomes v0, the pivot for the
            // angular sort and the area fan.
            vertices.Sort(delegate(DefaultVertex v1, DefaultVertex v2) { return v1.Position[0].CompareTo(v2.Position[0]); });

            var v0 = vertices.First();
            var origx = v0.Position[0];
            var origy = v0.Position[1];
            vertices.RemoveAt(0);
            // Orders the remaining hull points by angle around v0 so that consecutive pairs follow
            // the hull boundary.
            vertices.Sort(delegate(DefaultVertex v1, DefaultVertex v2)
            {
                var x1 = v1.Position[0] - origx;
                var x2 = v2.Position[0] - origx;
                var y1 = v1.Position[1] - origy;
                var y2 = v2.Position[1] - origy;
                // For points right of v0, comparing y1·x2 with y2·x1 compares slopes y/x without
                // dividing. A point straight below v0 sorts first and one straight above sorts
                // last; when both lie on v0's vertical line, y decides.
                if (x1 > 0 || x2 > 0) { return (y1*x2).CompareTo(y2*x1); }
                return y1.CompareTo(y2);
            });

            // Fan triangulation from v0: each consecutive pair adds half its cross product. For a
            // unit-square hull the two triangles add 0.5 each, giving 1.
            double area = 0.0;
            for (int i = 0; i < vertices.Count - 1; i++)
            {
                var v1 = vertices[i];
                var v2 = vertices[i + 1];
                var x1 = v1.Position[0] - origx;
                var y1 = v1.Position[1] - origy;
                var x2 = v2.Position[0] - origx;
                var y2 = v2.Position[1] - origy;
                area += 0.5 * (x1*y2 - x2*y1);
            }

            Features.Add(area.ToString(nfi));
            // Share of all points that lie on the hull, counting the origin point removed above.
            Features.Add(((double)(vertices.Count + 1) / Vertices).ToString(nfi)); // Measure of how circle-like the tour is
                
            // Add convex hull edge distances
            List<double> dist = new List<double>(vertices.Count);
            // Lengths between consecutive sorted hull points; the next two lines add the edges
            // from v0 to the first point and from the last point back to v0, closing the polygon.
            for(int i = 0; i < vertices.Count - 1; i++) dist.Add(l2Norm(vertices[i].Position, vertices[i + 1].Position));
            dist.Add(l2Norm(v0.Position, vertices[0].Position));
            dist.Add(l2Norm(vertices.Last().Position, v0.Position));
            dist.Sort();
                
            min = dist.First(); max = dist.Last(); median = dist[dist.Count() / 2];
            stats = CalculateStatistics(dist, 1);
            Features.Add(min.ToString(nfi));
            Features.Add(stats.Avg.ToString(nfi));
            Features.Add(max.ToString(nfi));
            Features.Add(median.ToString(nfi));
            Features.Add(stats.Std.ToString(nfi));
            Features.Add(stats.Skew.ToString(nfi));


            ////////////////////////////////////////////////
            // Distance to convex hull
            vertices.Insert(0, v0);
            // With v0 at both ends, the list forms a closed ring, and pairs j, j+1 cover every
            // hull edge, including the closing one.
            vertices.Add(v0);
            List<double> dists2Hull = new List<double>();
            for (int i = 0; i < lsVertices.Count; i++)
            {
                double dist2Hull = double.MaxValue;
                bool found = false;
                // The loop stops after the first hull vertex that matches the point, so points on
                // the hull add no distance; every other point keeps the smallest
                // Util.Math.LineToPointDistance2D value over all hull edges.
                for (int j = 0; j < vertices.Count - 1 && !found; j++)
                {
                    found |= areSame(lsVertices[i], vertices[j].Position);
                    dist2Hull = Math.Min(dist2Hull, Util.Math.LineToPointDistance2D(vertices[j].Position, vertices[j + 1].Position, lsVertices[i], true));
                }
                if(!found) dists2Hull.Add(dist2Hull);
            }
            dists2Hull.Sort();
            // When every point is on the hull the list would be empty; a single 0 keeps First,
            // Last and the median index valid.
            if (dists2Hull.Count == 0) dists2Hull.Add(0);
            stats = CalculateStatistics(dists2Hull, 1.0);

            min = dists2Hull.First(); max = dists2Hull.Last(); median = dists2Hull[dists2Hull.Count() / 2];
            Features.Add(min.ToString(nfi));
            Features.Add(stats.Avg.ToString(nfi));
            Features.Add(max.ToString(nfi));
            Features.Add(median.ToString(nfi));
            Features.Add(stats.Std.ToString(nfi));
            Features.Add(stats.Skew.ToString(nfi));
        }

        /// <summary>
        /// Matches coordinates within 1e-8 on each axis; it is used on the scaled hull coordinates.
        /// </summary>
        private bool areSame(double[] pt1, double[] pt2)
        {
            return (Math.Abs(pt1[0] - pt2[0]) < 0.00000001 && Math.Abs(pt1[1] - pt2[1]) < 0.00000001);
        }

        /// <summary>
        /// Length of a vector measured from the origin.
        /// </summary>
        double l2Norm(PointF p2)
        {
            return Math.Sqrt(p2.X * p2.X + p2.Y * p2.Y);
        }

        /// <summary>
        /// Euclidean distance between two points given as coordinate arrays.
        /// </summary>
        double l2Norm(double[] pFrom, double[] pTo)
        {
            return Math.Sqrt(Math.Pow((pTo[0] - pFrom[0]), 2) + Math.Pow((pTo[1] - pFrom[1]), 2));
        }

        /// <summary>
        /// Per-vertex state, indexed 0..Vertices. In the strong search: 0 unvisited, 1 on VCurrent,
        /// 2 assigned to a component; the weak pass clears it and stores component numbers.
        /// </summary>
        int[] vstate;
        /// <summary>
        /// Lowest discovery time reachable from the vertex through vertices still on VCurrent; a
        /// vertex whose value equals its own time roots a strong component.
        /// </summary>
        int[] lowest;
        /// <summary>
        /// Discovery order of each vertex, taken from the counter current.
        /// </summary>
        int[] vtime;

        /// <summary>
        /// Strong component count, not including the virtual root 0.
        /// </summary>
        int stronglyConnected;
        int current;
        Stack<SearchStack> searchStack;
        List<int> strongComponentSizes;
        List<int> weakComponentSizes;

        /// <summary>
        /// Per-vertex in-degree for the current neighbour count.
        /// </summary>
        public Dictionary<int, VertexInfo> vInfo = new Dictionary<int,VertexInfo>();
        /// <summary>
        /// Directed nearest-neighbour edges per vertex; key 0 is added by CountComponents as a
        /// virtual root.
        /// </summary>
        public Dictionary<int, List<int>> NNEdge = new Dictionary<int,List<int>>();

        /// <summary>
        /// Undirected form of NNEdge; a mutual neighbour pair is listed twice, which the visited
        /// check in the search absorbs.
        /// </summary>
        private Dictionary<int, List<int>> NNEdgeBidi = new Dictionary<int,List<int>>();
        /// <summary>
        /// Appends strong and weak component counts, their shares of Vertices, their ratio, and
        /// then the size features of each component kind.
        /// </summary>
        private void CountComponents()
        {
            stronglyConnected = 0;
            current = 0;
            vstate = new int[Vertices + 1];
            lowest = new int[Vertices + 1];
            vtime = new int[Vertices + 1];

            // Virtual vertex 0 points to every vertex and no vertex points back to it, so one
            // search from 0 reaches all vertices without 0 joining any component.
            NNEdge[0] = new List<int>(Vertices);
            for(int i=1; i<=Vertices; i++)
                NNEdge[0].Add(i);
            StronglyConnectedSearch(0);

            //min/max connected component sizes
            Features.Add(stronglyConnected.ToString());
            Features.Add((stronglyConnected * 1.0 / Vertices).ToString(nfi));

            // Bidirectional NN graph yields weakly connected components?
            Array.Clear(vstate, 0, vstate.Length);
            // For every edge i→j, j gets i and i gets j, so the search follows edges both ways.
            for (int i = 1; i <= Vertices; i++)
                NNEdgeBidi[i] = new List<int>();
            for (int i = 1; i <= Vertices; i++)
            {
                foreach (int j in NNEdge[i])
                {
                    NNEdgeBidi[j].Add(i);
                }
                NNEdgeBidi[i].AddRange(NNEdge[i]);
            }

            int weaklyConnected = 0;
            weakComponentSizes = new List<int>();
            for (int i = 1; i <= Vertices; i++)
            {
                // Each vertex still unlabelled starts a new weak component; the breadth-first
                // search labels and counts every vertex reachable from it.
                if (vstate[i] == 0)
                {
                    weaklyConnected++;
                    vstate[i] = weaklyConnected;
                    Queue<int> queue = new Queue<int>();
                    queue.Enqueue(i);
                    int componentSize = 0;
                    while (queue.Count > 0)
                    {
                        componentSize++;
                        int currentVertex = queue.Dequeue();
                        foreach (int k in NNEdgeBidi[currentVertex])
                        {
                            if (vstate[k] == 0)
                            {
                                vstate[k] = weaklyConnected;
                                queue.Enqueue(k);
                            }
                        }
                    }

                    weakComponentSizes.Add(componentSize);
                }
            }

            // How many weakly connected components?
            Features.Add(weaklyConnected.ToString());
            Features.Add((weaklyConnected * 1.0 / Vertices).ToString(nfi));
            // Strong components split weak ones, so this ratio is at least 1.
            Features.Add((stronglyConnected * 1.0 / weaklyConnected).ToString(nfi));

            AddComponentFeatures(strongComponentSizes);
            AddComponentFeatures(weakComponentSizes);
        }

        /// <summary>
        /// Sorts the sizes and appends min, max, mean, median, std and skew, each raw and divided
        /// by Vertices. For sizes 2, 3, 5 with Vertices = 10: 2 and 0.2, 5 and 0.5, 3.33 and 0.333,
        /// median 3 and 0.3.
        /// </summary>
        private void AddComponentFeatures(List<int> componentSizes)
        {
            componentSizes.Sort();
            Features.Add(componentSizes.First().ToString());
            Features.Add((componentSizes.First() * 1.0 / Vertices).ToString(nfi));
            Features.Add(componentSizes.Last().ToString());
            Features.Add((componentSizes.Last() * 1.0 / Vertices).ToString(nfi));

            // statistics of component size distribution
            var x = CalculateStatistics(componentSizes.Select(x1 => (double)x1), 1);
            var y = CalculateStatistics(componentSizes.Select(x1 => (double)x1), Vertices);

            Features.Add(x.Avg.ToString(nfi));
            Features.Add(y.Avg.ToString(nfi));
            Features.Add(componentSizes[componentSizes.Count / 2].ToString());
            Features.Add((componentSizes[componentSizes.Count / 2] * 1.0 / Vertices).ToString(nfi));
            Features.Add(x.Std.ToString(nfi));
            Features.Add(y.Std.ToString(nfi));
            Features.Add(x.Skew.ToString(nfi));
            Features.Add(y.Skew.ToString(nfi));
        }

        /// <summary>
        /// Holds a vertex's in-degree in the nearest-neighbour graph.
        /// </summary>
        public class VertexInfo
        {
            public int NearestNeighbourCount = 0;
        }

        /// <summary>
        /// One frame of the iterative strong-component search. v1 is the vertex, v2 the child being
        /// explored, currEdge the next edge to try, and state the step to run when the frame is
        /// popped.
        /// </summary>
        private class SearchStack
        {
            public int v1, v2;
            public bool componentFound = false;

            public List<int> edges;
            public int currEdge = 0;
            public int state = 0;

            public SearchStack(int V1, List<int> Edges)
            {
                v1 = V1;
                edges = Edges;
                state = 1;
            }
        }
        /// <summary>
        /// Iterative Tarjan search using explicit frames instead of recursion. VCurrent holds
        /// visited vertices not yet assigned to a component; each component found adds its size to
        /// strongComponentSizes.
        /// </summary>
        void StronglyConnectedSearch(int startv)
        {
            searchStack = new Stack<SearchStack>();
            searchStack.Push(new SearchStack(startv, NNEdge[startv]));
            int v2 = 0;
            
            int v1 = 0;
            Stack<int> VCurrent = new Stack<int>();
            strongComponentSizes = new List<int>();
            while (searchStack.Count > 0)
            {
                SearchStack currStack = searchStack.Pop();

                v1 = currStack.v1;

                switch (currStack.state)
                {
                    // Entering a vertex: record its discovery time, use it as the first lowest
                    // value, and put the vertex on VCurrent.
                    case 1:
                        vtime[v1] = current++;
                        vstate[v1] = 1;
                        lowest[v1] = vtime[v1];
                        currStack.state = 2;
                        searchStack.Push(currStack);
                        VCurrent.Push(v1);
                        break;

                    // Frames are class instances, so a frame pushed before its state is changed
                    // still carries the new state when popped.
                    case 2:
                        if (currStack.currEdge < currStack.edges.Count) // More edges to go
                        {
                            v2 = currStack.edges[currStack.currEdge++];
                            // The parent is pushed back below the child, so it resumes at state 3
                            // once the child's frame is finished.
                            searchStack.Push(currStack);
                            if (vstate[v2] == 0)
                            {
                                currStack.state = 3;
                                currStack.v2 = v2;
                                searchStack.Push(new SearchStack(v2, NNEdge[v2]));
                            }
                            else if (vstate[v2] == 1)
                                if (lowest[currStack.v1] > vtime[v2])
                                    lowest[currStack.v1] = vtime[v2];
                        }
                        else
                        {
                            // No edges remain; the frame is popped once more at state 4 and then
                            // dropped.
                            searchStack.Push(currStack);
                            currStack.state = 4;
                        }
                        break;

                    // After a child finishes, the parent takes the child's lowest value if it is
                    // smaller.
                    case 3:
                        v2 = currStack.v2;

                        if (lowest[currStack.v1] > lowest[v2])
                            lowest[currStack.v1] = lowest[v2];

                        currStack.state = 2;
                        searchStack.Push(currStack);
                        break;

                    // A vertex whose lowest value equals its own time roots a component; the
                    // virtual root is excluded from the count.
                    case 4:
                        if (vtime[currStack.v1] == lowest[v1] && v1 != startv)
                        {
                            stronglyConnected++;
                            currStack.componentFound = true;
                            int x = -1, cnt = 0;
                            // Pops VCurrent down to and including v1; these vertices form the
                            // component, and state 2 makes later edges to them ignored.
                            while (x != v1)
                            {
                                x = VCurrent.Pop();
                                vstate[x] = 2;
                                cnt++;
                            }
                            strongComponentSizes.Add(cnt);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Squared Euclidean distance as a float, with no square root; points (0,0) and (3,4) give
        /// 25.
        /// </summary>
        public float dist(int v1, int v2)
        {
            return ((V[v1].X - V[v2].X) * ((V[v1].X - V[v2].X)) + (V[v1].Y - V[v2].Y) * ((V[v1].Y - V[v2].Y)));
        }
    }
}
