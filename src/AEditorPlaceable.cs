/*
 * Declares four abstract hooks that a derived MonoBehaviour must implement; this class holds no
 * shared state and enforces no call order.
 */
using DorneBex.BaF.Game;
using UnityEngine;

public abstract class AEditorPlaceable : MonoBehaviour
{

    public abstract void SetPlaceable();

    public abstract bool RemovePlaceable();

    public abstract void Save(LevelFile in_LevelFile);

    public abstract void OnLoadOtherLevel(LevelFile in_LevelFile);
}
