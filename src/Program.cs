/*
 * Turns each TSPLIB file named on the command line into one CSV row of features, all under a
 * single header built from FeatureNames. Lines after NODE_COORD_SECTION are read as "id x y" into
 * graph.V until EOF. Vertices is then set from V's count, CalculateFeatures runs, and Features are
 * printed after the file name.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;

namespace TSP_CalcFtrs
{
    internal static class Program
    {
        /// <summary>
        /// Reads each argument as a TSPLIB file and prints its features as CSV: a header line, then
        /// one line a file.
        /// </summary>
        internal static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: TSP_CalcFtrs file.tsp [file.tsp ...]");
                return 1;
            }

            Console.WriteLine("instance," + string.Join(",", TSPGraph.FeatureNames));
            foreach (string file in args)
            {
                TSPGraph graph = new TSPGraph();
                bool inNodes = false;
                foreach (string line in File.ReadLines(file))
                {
                    // Splitting on spaces and tabs and dropping empty entries lets aligned columns
                    // parse; a blank line gives no parts and is skipped.
                    string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 0)
                        continue;
                    if (parts[0] == "EOF")
                        break;
                    if (inNodes)
                    {
                        int id = int.Parse(parts[0], CultureInfo.InvariantCulture);
                        graph.V[id] = new PointF(float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture));
                    }
                    // The flag is set after the check, so the section line itself is never parsed
                    // as a node; once set, it stays set.
                    inNodes |= parts[0] == "NODE_COORD_SECTION";
                }

                graph.Vertices = graph.V.Count;
                graph.CalculateFeatures();
                Console.WriteLine(Path.GetFileName(file) + "," + string.Join(",", graph.Features));
            }

            return 0;
        }
    }
}
