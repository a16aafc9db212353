/*
 * Adds nothing to HexMenuLayout, so buttons appear exactly as configured.
 */
namespace DorneBex.BaF.UI
{
	public class StandardLayout : HexMenuLayout
	{
	}
}
