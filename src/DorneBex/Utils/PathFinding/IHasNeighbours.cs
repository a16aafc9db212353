/*
 * Yields a node's neighbours for path finding, filtered by a block-flag mask.
 */
using System.Collections.Generic;
using System.Collections;

namespace DorneBex.Utils.PathFinding
{
	public interface IHasNeighbours<N>
	{
		IEnumerable<N> Neighbours(int in_BlockFlags);
	}
}
