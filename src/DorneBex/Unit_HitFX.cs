/*
 * Sets a rim colour on the unit's material while a projectile is inside its trigger and clears it
 * when a collider leaves.
 */
using UnityEngine;

namespace DorneBex
{
    public class Unit_HitFX : MonoBehaviour
    {
        [SerializeField]
        Collider hitCollider;
        [SerializeField]
        Renderer renderer;
        [SerializeField]
        Color hitFXColor;

        void Start()
        {
        }


        // Update is called once per frame
        void Update()
        {

        }

        void OnTriggerEnter(Collider other)
        {
            if(other.name == "SmallProjectile(Clone)")
            {
                // Keeps the RGB of the inspector colour but forces alpha to 1, so the rim is fully
                // visible.
                renderer.material.SetColor("_RimColor", new Color(hitFXColor.r, hitFXColor.g, hitFXColor.b, 1));

            }
            if(other.name == "LargeProjectile(Clone)")
            {
                renderer.material.SetColor("_RimColor", new Color(hitFXColor.r, hitFXColor.g, hitFXColor.b, 1));

            }
        }

        void OnTriggerExit(Collider other)
        {
            // Runs for every exiting collider, not only projectiles, and resets the rim to
            // transparent black.
            renderer.material.SetColor("_RimColor", Color.clear);

        }
    }

}
