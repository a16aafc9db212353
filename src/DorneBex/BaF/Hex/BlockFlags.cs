/*
 * Each flag is its own bit, so one int can hold several blocking reasons for a tile. The masks are
 * ORed sets: ENEMY_BLOCKFLAGS is 1 | 4 | 32 = 37. It leaves out the path bit, so enemies can walk
 * along path tiles, while moths are not blocked by the hive.
 */
namespace DorneBex.BaF.Hex
{
public class BlockFlags
{
	public static readonly int BLOCKED_BY_TERRAIN 	= 1 << 0;
	public static readonly int BLOCKED_BY_PATH 		= 1 << 1;
	public static readonly int BLOCKED_BY_BUILDING 	= 1 << 2;
	public static readonly int BLOCKED_BY_FACILITY 	= 1 << 3;
	public static readonly int BLOCKED_BY_PESTICIDE = 1 << 4;
	public static readonly int BLOCKED_BY_HIVE 		= 1 << 5;

	public static readonly int WORKER_BEE_BLOCKFLAGS = BLOCKED_BY_TERRAIN | BLOCKED_BY_HIVE;
	public static readonly int ENEMY_BLOCKFLAGS = BLOCKED_BY_TERRAIN | BLOCKED_BY_BUILDING | BLOCKED_BY_HIVE;
	public static readonly int MOTH_BLOCKFLAGS = BLOCKED_BY_TERRAIN | BLOCKED_BY_BUILDING;
}
}
