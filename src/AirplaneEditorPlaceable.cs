/*
 * Gives an airplane the editor-placeable overrides with no effect: placing, saving and loading do
 * nothing, and removal always reports success.
 */
using DorneBex.BaF.Game;
using UnityEngine;

public class AirplaneEditorPlaceable : AEditorPlaceable
{
    public override void SetPlaceable()
    {
        
    }

    public override bool RemovePlaceable()
    {
        return true;
    }

    public override void Save(LevelFile in_LevelFile)
    {
        
    }

    public override void OnLoadOtherLevel(LevelFile in_LevelFile)
    {
        
    }
}
