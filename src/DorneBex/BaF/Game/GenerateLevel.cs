/*
 * Builds a random 50 by 50 forest hex grid in Awake and registers it as the level's grid.
 */
using UnityEngine;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Units;

namespace DorneBex.BaF.Game
{
public class GenerateLevel : MonoBehaviour
{

void Awake()
{
	HexGrid grid = HexGridManager.Instance().CreateRandomHexGrid(50, 50, null, HexTile.TileType.Forest);

	Level.Instance().SetHexGrid(grid);

}

// Update is called once per frame
void Update () 
{
}	
}
}
