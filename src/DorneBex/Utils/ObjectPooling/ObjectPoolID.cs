/*
 * Names the pools that objects belong to; None is 0.
 */
namespace DorneBex.Utils.ObjectPooling{
  public enum ObjectPoolID{
	None = 0,
	Enemies,
	Towers,
	Effects,
	Weapons,
	UI,
	General
  }
}
