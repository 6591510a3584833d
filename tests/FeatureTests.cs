/*
 * Checks the program end to end on generated point sets. Run writes each set as a TSPLIB file in a
 * fresh temporary directory, calls Program.Main with standard output captured, and hands back the
 * lines. Features turns the header and the single row into a name-to-value map, and RandomPoints
 * gives seeded, repeatable points in a 1000 by 1000 square. The facts cover the CSV shape,
 * neighbour counts, degenerate inputs without NaN, CalculateStatistics called directly, and hull
 * features.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

namespace TSP_CalcFtrs.Tests
{
    public class FeatureTests
    {
        /// <summary>
        /// Writes each instance as a TSPLIB file, runs Program.Main on them as a user does and
        /// returns its output lines with its return value.
        /// </summary>
        private static int Run(out string[] lines, params double[][][] instances)
        {
            // A new GUID directory keeps runs apart; the finally block deletes it even when Main
            // throws.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            List<string> files = new List<string>();
            for (int f = 0; f < instances.Length; f++)
            {
                string file = Path.Combine(dir, "inst" + f + ".tsp");
                List<string> text = new List<string> { "NAME : inst" + f, "TYPE : TSP", "DIMENSION : " + instances[f].Length, "EDGE_WEIGHT_TYPE : EUC_2D", "NODE_COORD_SECTION" };
                for (int i = 0; i < instances[f].Length; i++)
                    text.Add(string.Format(CultureInfo.InvariantCulture, "{0} {1:R} {2:E5}", i + 1, instances[f][i][0], instances[f][i][1]));
                text.Add("EOF");
                File.WriteAllLines(file, text);
                files.Add(file);
            }

            TextWriter stdout = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                int result = Program.Main(files.ToArray());
                // Splitting on both newline characters and dropping empty entries turns CRLF
                // endings into clean lines.
                lines = output.ToString().Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                return result;
            }
            finally
            {
                Console.SetOut(stdout);
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// The features of one instance, by name.
        /// </summary>
        private static Dictionary<string, double> Features(double[][] points)
        {
            string[] lines;
            Run(out lines, points);
            string[] names = lines[0].Split(','), values = lines[1].Split(',');
            Dictionary<string, double> features = new Dictionary<string, double>();
            // Index 0 is the instance column, so names and values start at 1 and line up by
            // position.
            for (int i = 1; i < names.Length; i++)
                features[names[i]] = double.Parse(values[i], CultureInfo.InvariantCulture);
            return features;
        }

        private static double[][] RandomPoints(int seed, int count)
        {
            Random random = new Random(seed);
            return Enumerable.Range(0, count).Select(i => new[] { random.NextDouble() * 1000, random.NextDouble() * 1000 }).ToArray();
        }

        [Fact]
        public void MainPrintsHeaderAndOneRowPerFile()
        {
            string[] lines;
            Assert.Equal(0, Run(out lines, RandomPoints(1, 40), RandomPoints(2, 60)));
            Assert.Equal(3, lines.Length);
            // 286 fields are the instance column plus 285 feature names, and every row must match
            // that count.
            Assert.Equal(286, lines[0].Split(',').Length);
            Assert.StartsWith("instance,nn3-mindeg,", lines[0]);
            Assert.StartsWith("inst0.tsp,", lines[1]);
            Assert.StartsWith("inst1.tsp,", lines[2]);
            Assert.All(lines.Skip(1), line => Assert.Equal(286, line.Split(',').Length));

            TextWriter stderr = Console.Error;
            Console.SetError(new StringWriter());
            try
            {
                // With no arguments Main returns 1; standard error is swapped so the usage text
                // stays out of the test output.
                Assert.Equal(1, Program.Main(new string[0]));
            }
            finally
            {
                Console.SetError(stderr);
            }
        }

        [Fact]
        public void InDegreeFeaturesAreThoseOfEachNeighbourCount()
        {
            Dictionary<string, double> features = Features(RandomPoints(3, 100));
            // 100 points each naming 3 neighbours make 300 incoming edges, which is an average
            // in-degree of exactly 3.
            Assert.Equal(3, features["nn3-avg"]);
            Assert.Equal(5, features["nn5-avg"]);
            Assert.Equal(7, features["nn7-avg"]);
            Assert.True(features["nn7-q3deg"] >= features["nn7-Mdeg"]);
        }

        [Fact]
        public void EqualClustersGiveZeroSpreadAndNoNaN()
        {
            // Nine clusters of ten points, far apart
            double[][] points = Enumerable.Range(0, 90).Select(i => new double[] { (i / 10 % 3) * 1000 + i % 10 * 3 % 7, (i / 30) * 1000 + i % 10 * 2 % 5 }).ToArray();
            // Each cluster uses the same ten offsets, chosen by i % 10, so the nine clusters are
            // shifted copies and every per-cluster spread is exactly 0.
            Dictionary<string, double> features = Features(points);
            // Zero spread must still give numbers: skew is expected to be 0 here, not NaN.
            Assert.DoesNotContain(features, f => double.IsNaN(f.Value));
            Assert.Equal(0, features["nn3-wc-std-n"]);
            Assert.Equal(0, features["nn3-wc-skew-n"]);

            // A grid whose two nearest neighbours lie in line on either side of each inner point
            double[][] grid = Enumerable.Range(0, 100).Select(i => new[] { 1.1 * (i / 10) + 0.37, 0.7 * (i % 10) + 0.13 }).ToArray();
            // Rows are 1.1 apart and columns 0.7 apart, so an inner point's two nearest neighbours
            // sit 0.7 below and above it, at a cosine of -1 and an angle of pi.
            features = Features(grid);
            Assert.DoesNotContain(features, f => double.IsNaN(f.Value));
            Assert.Equal(-1, features["nn2cosangle-min"]);
            Assert.Equal(Math.PI, features["nn2angle-max"], 12);
        }

        [Fact]
        public void StatisticsOfSymmetricSkewedAndEqualSamples()
        {
            TSPGraph.Statistics stats = new TSPGraph().CalculateStatistics(new double[] { 1, 2, 3 }, 1.0);
            Assert.Equal(2, stats.Avg, 12);
            // Deviations -1, 0 and 1 give squares summing to 2, which are divided by n = 3, not by
            // n - 1.
            Assert.Equal(Math.Sqrt(2.0 / 3.0), stats.Std, 12);
            Assert.Equal(0, stats.Skew, 12);

            // Deviations -1, -1 and 2: third moment 2 over a standard deviation of sqrt(2) cubed
            stats = new TSPGraph().CalculateStatistics(new double[] { 1, 1, 4 }, 1.0);
            Assert.Equal(Math.Sqrt(0.5), stats.Skew, 12);

            // Six equal values, each 1/6 once divided by the norm
            stats = new TSPGraph().CalculateStatistics(Enumerable.Repeat(1.0, 6), 6.0);
            Assert.Equal(0, stats.Std);
            Assert.Equal(0, stats.Skew);
        }

        [Fact]
        public void HullFeaturesOfASquareAndACircle()
        {
            // The square's corners and twelve inner points, the nearest 0.2 and the farthest 0.4 of
            // the side from the hull once scaled to the unit square
            List<double[]> square = new List<double[]> { new double[] { 0, 0 }, new double[] { 10, 0 }, new double[] { 10, 10 }, new double[] { 0, 10 } };
            for (int x = 2; x <= 8; x += 2)
                for (int y = 3; y <= 7; y += 2)
                    square.Add(new double[] { x, y });
            // 4 corners out of 16 points give hullpoints 0.25. Scaled to the unit square, an inner
            // point (2, y) lies 0.2 from the hull, and (4, 5) or (6, 5) lies 0.4 from it.
            Dictionary<string, double> features = Features(square.ToArray());
            Assert.Equal(1, features["hullarea"], 12);
            Assert.Equal(0.25, features["hullpoints"], 12);
            Assert.Equal(1, features["hulledge-min"], 12);
            Assert.Equal(1, features["hulledge-max"], 12);
            Assert.Equal(0.2, features["hulldist-min"], 6);
            Assert.Equal(0.4, features["hulldist-max"], 6);

            double[][] circle = Enumerable.Range(0, 50).Select(i => new[] { 500 + 400 * Math.Cos(i * Math.PI / 25), 500 + 400 * Math.Sin(i * Math.PI / 25) }).ToArray();
            // All 50 points lie on the circle, so each one is a hull corner.
            Assert.Equal(1, Features(circle)["hullpoints"], 12);
        }
    }
}
