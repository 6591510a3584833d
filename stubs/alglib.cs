// Stand-in for ALGLIB's kd-tree, which no registry here serves: only the members TSPGraph calls,
// answering each query by a plain search over all stored points with Euclidean distance.
using System.Collections.Generic;
using System.Linq;

public class alglib
{
    public class kdtree
    {
        internal double[][] Points;
        internal int[] Tags;
        internal int[] LastTags = new int[0];
    }

    public static void kdtreebuildtagged(double[,] xy, int[] tags, int nx, int ny, int normtype, out kdtree kdt)
    {
        kdt = new kdtree { Points = new double[tags.Length][], Tags = (int[])tags.Clone() };
        for (int i = 0; i < tags.Length; i++)
        {
            kdt.Points[i] = new double[nx];
            for (int j = 0; j < nx; j++)
                kdt.Points[i][j] = xy[i, j];
        }
    }

    public static int kdtreequeryknn(kdtree kdt, double[] x, int k, bool selfmatch)
    {
        List<KeyValuePair<double, int>> found = new List<KeyValuePair<double, int>>();
        for (int i = 0; i < kdt.Points.Length; i++)
        {
            double d = 0.0;
            for (int j = 0; j < x.Length; j++)
                d += (kdt.Points[i][j] - x[j]) * (kdt.Points[i][j] - x[j]);
            if (selfmatch || d > 0.0)
                found.Add(new KeyValuePair<double, int>(d, kdt.Tags[i]));
        }

        kdt.LastTags = found.OrderBy(p => p.Key).Take(k).Select(p => p.Value).ToArray();
        return kdt.LastTags.Length;
    }

    public static void kdtreequeryresultstags(kdtree kdt, ref int[] tags)
    {
        if (tags == null || tags.Length < kdt.LastTags.Length)
            tags = new int[kdt.LastTags.Length];
        kdt.LastTags.CopyTo(tags, 0);
    }
}
