// Stand-in for ALGLIB's kd-tree, which no registry here serves: only the members TSPGraph calls,
// answering each query by a plain search over all stored points with Euclidean distance.
using System.Collections.Generic;
using System.Linq;

public class alglib
{
    public class kdtree
    {
        internal double[,] XY;
        internal int[] Tags;
        internal int NX;
        internal int[] LastTags = new int[0];
    }

    public static void kdtreebuildtagged(double[,] xy, int[] tags, int nx, int ny, int normtype, out kdtree kdt)
    {
        kdt = new kdtree { XY = xy, Tags = tags, NX = nx };
    }

    public static int kdtreequeryknn(kdtree kdt, double[] x, int k, bool selfmatch)
    {
        List<KeyValuePair<double, int>> found = new List<KeyValuePair<double, int>>();
        for (int i = 0; i < kdt.Tags.Length; i++)
        {
            double d = 0.0;
            for (int j = 0; j < kdt.NX; j++)
                d += (kdt.XY[i, j] - x[j]) * (kdt.XY[i, j] - x[j]);
            if (selfmatch || d > 0.0)
                found.Add(new KeyValuePair<double, int>(d, kdt.Tags[i]));
        }

        kdt.LastTags = found.OrderBy(p => p.Key).Take(k).Select(p => p.Value).ToArray();
        return kdt.LastTags.Length;
    }

    public static void kdtreequeryresultstags(kdtree kdt, ref int[] tags)
    {
        if (tags.Length < kdt.LastTags.Length)
            tags = new int[kdt.LastTags.Length];
        kdt.LastTags.CopyTo(tags, 0);
    }
}
