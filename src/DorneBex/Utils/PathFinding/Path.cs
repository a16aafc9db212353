/*
 * A linked path of steps built from the start outward. Each Path holds its last node, a link back
 * to the path before it, and the summed cost. Several paths can share one prefix, which lets
 * PathFinder extend a path in many directions without copying. Enumeration runs from the last step
 * back to the start.
 */
namespace DorneBex.Utils.PathFinding
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    [System.Serializable]
    public class Path<NODE> : IEnumerable<NODE>
    {
        public NODE LastStep { get; private set; }
        public Path<NODE> PreviousSteps { get; private set; }
        /// <summary>
        /// Set by AddStep to the path it last created from this one; a later AddStep on the same
        /// path overwrites it.
        /// </summary>
        public Path<NODE> NextSteps { get; private set; }
        /// <summary>
        /// Cost from the start up to LastStep; a start path has 0.
        /// </summary>
        public double TotalCost { get; private set; }

        private Path(NODE lastStep, Path<NODE> previousSteps, double totalCost)
        {
            LastStep = lastStep;
            PreviousSteps = previousSteps;
            TotalCost = totalCost;
        }

        public Path(NODE start)
            : this(start, null, 0)
        {
        }

        /// <summary>
        /// Returns a new path one node longer with cost TotalCost + stepCost. This path keeps its
        /// own steps, so it can be extended again with another node. Example: start A at 0,
        /// AddStep(B, 2) costs 2, then AddStep(C, 1.5) costs 3.5.
        /// </summary>
        public Path<NODE> AddStep(NODE step, double stepCost)
        {
            this.NextSteps = new Path<NODE>(step, this, TotalCost + stepCost);
            return this.NextSteps;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// The list runs from the end to the start, so steps[iIndex + 1] is the node just before
        /// the match in travel order. The scan returns for the match nearest the start other than
        /// the start itself; otherwise the result is default(NODE).
        /// </summary>
        public NODE FindPredecessor(NODE in_Step)
        {
            List<NODE> steps = this.ToList<NODE>();
            for (int iIndex = steps.Count - 1; iIndex >= 0; iIndex--)
            {
                if (steps[iIndex].Equals(in_Step))
                {
                    if (iIndex < steps.Count - 1)
                        return steps[iIndex + 1];
                }
            }

            return default(NODE);
        }

        /// <summary>
        /// steps[iIndex - 1] is the node just after the match; the scan returns for the match
        /// nearest the end other than the end itself, and otherwise gives default(NODE).
        /// </summary>
        public NODE FindSuccessor(NODE in_Step)
        {
            List<NODE> steps = this.ToList<NODE>();
            for (int iIndex = 0; iIndex < steps.Count; iIndex++)
            {
                if (steps[iIndex].Equals(in_Step))
                {
                    if (iIndex > 0)
                        return steps[iIndex - 1];
                }
            }

            return default(NODE);
        }

        /// <summary>
        /// Matching uses NODE.Equals, so for Tile two tiles at the same location count as the same
        /// step.
        /// </summary>
        public bool Contains(NODE in_Step)
        {
            List<NODE> steps = this.ToList<NODE>();
            for (int iIndex = 0; iIndex < steps.Count; iIndex++)
            {
                if (steps[iIndex].Equals(in_Step))
                    return true;
            }

            return false;
        }

        public IEnumerator<NODE> GetEnumerator()
        {
            for (Path<NODE> p = this; p != null; p = p.PreviousSteps)
            {
                yield return p.LastStep;
            }
        }

        /// <summary>
        /// The list must not be empty, and each step costs 1. Example: [A, B, C] starts at C and
        /// adds B then A, so the result enumerates A, B, C with TotalCost 2.
        /// </summary>
        public static Path<T0> FromList<T0>(List<T0> in_List)
        {
            Path<T0> path = new Path<T0>(in_List[in_List.Count - 1]);
            for (int iIndex = in_List.Count - 2; iIndex >= 0; --iIndex)
            {
                path = path.AddStep(in_List[iIndex], 1);
            }

            return path;
        }
    }
}
