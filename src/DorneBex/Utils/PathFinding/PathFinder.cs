/*
 * A* search: paths are expanded in order of cost so far plus estimate(n). A node is closed the
 * first time a path ending there is dequeued, and later paths to it are skipped. The method
 * returns the first path to reach the destination when dequeued, or null once no queued path is
 * left. Neighbours(blockFlags) leaves blocked nodes out.
 */
namespace DorneBex.Utils.PathFinding
{
    using System;
    using System.Collections.Generic;

    public static class PathFinder
    {
        public static Path<NODE> FindPath<NODE>(NODE start, NODE destination, Func<NODE, NODE, double> distance, Func<NODE, double> estimate, int blockFlags) where NODE : IHasNeighbours<NODE>
        {
            var closed = new HashSet<NODE>();

            var queue = new PriorityQueue<double, Path<NODE>>();
            queue.Enqueue(0, new Path<NODE>(start));

            while (!queue.IsEmpty)
            {
                var path = queue.Dequeue();

                if (closed.Contains(path.LastStep))
                    continue;

                if (path.LastStep.Equals(destination))
                    return path;

                closed.Add(path.LastStep);

                foreach (var n in path.LastStep.Neighbours(blockFlags))
                {
                    double d = distance(path.LastStep, n);
                    var newPath = path.AddStep(n, d);
                    queue.Enqueue(newPath.TotalCost + estimate(n), newPath);
                }
            }

            return null;
        }
    }
}
