/*
 * Marks the effect prefab that RegenerateResources places on a hex tile while its resources grow
 * back; RegenerateResources instantiates, parents and destroys it, so it needs no members.
 */
using UnityEngine;

namespace DorneBex.BaF.Game
{
    public class RegenerationEffectController : MonoBehaviour
    {
    }
}
