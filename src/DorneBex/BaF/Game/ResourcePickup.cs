/*
 * A pooled, tappable world item carrying one resource type in its ResourceContainer. An Initialise
 * overload fills the container, sets the sprite and effect colours for the type, and starts
 * AnimateDrop, which arcs the item to a random point within one unit horizontally. Only when the
 * drop ends does m_LifeTimer start counting down in Update. In the last m_WarningDuration seconds
 * AnimateWarning blinks the sprite, and when the timer reaches zero the object returns to the
 * ObjectPool. A tap that hits the sprite's collider shows the amount, passes the container to the
 * Level, hides the sprite, plays the pickup effect and despawns five seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DorneBex.Utils;
using DorneBex.Utils.ObjectPooling;
using DorneBex.Utils.Gestures;
using DorneBex.BaF.UI;
using DorneBex.BaF.Game;
using DorneBex.BaF.Config;

namespace DorneBex.BaF.Game
{
    public class ResourcePickup : MonoBehaviour
    {
        [SerializeField]
        private Sprite m_NectarSprite;

        [SerializeField]
        private Sprite m_PollenSprite;

        [SerializeField]
        private Sprite m_WaterSprite;

        [SerializeField]
        private Sprite m_HoneyDewSprite;

        [SerializeField]
        private Color m_NectarEffectColor;

        [SerializeField]
        private Color m_PollenEffectColor;

        [SerializeField]
        private Color m_WaterEffectColor;

        [SerializeField]
        private Color m_HoneyDewEffectColor;

        [SerializeField]
        private float m_DropSpeed = 0.3f;

        [SerializeField]
        private float m_BounceHeight = 1f;

        [SerializeField]
        private float m_LifeTime = 10f;

        [SerializeField]
        private float m_WarningDuration = 4f;

        [SerializeField]
        private SpriteRenderer m_Renderer;

        [SerializeField]
        private ParticleSystem m_SpawnEffect;

        [SerializeField]
        private ParticleSystem m_PickUpEffect;

        [SerializeField]
        private AnimationCurve m_DropBounceCurve;

        [SerializeField]
        private AnimationCurve m_DropSpeedCurve;

        [SerializeField]
        private AnimationCurve m_WarningCurve;

        /// <summary>
        /// Cached by the resources property and refreshed in OnEnable.
        /// </summary>
        private ResourceContainer m_ResourceContainer;
        private Vector3 m_TargetPosition;
        private Vector3 m_StartPosition;
        /// <summary>
        /// Stays at zero during the drop and after a pickup; Update only counts down while it is
        /// positive.
        /// </summary>
        private float m_LifeTimer;
        /// <summary>
        /// Set and cleared by AnimateWarning itself, so Update starts at most one blink coroutine
        /// at a time.
        /// </summary>
        private bool m_WarningActive;

        private FieldResource.ResourceType m_ResourceType;

        public ResourceContainer resources
        {
            get
            {
                if(m_ResourceContainer == null)
                {
                    m_ResourceContainer = GetComponent<ResourceContainer>();
                }
                return m_ResourceContainer;
            }
        }

        /// <summary>
        /// Pooled objects are reused, so this resets the visible sprite, particles, timer, warning
        /// flag and full opacity left over from a previous life. Subscribing here and unsubscribing
        /// in OnDisable keeps despawned pickups from reacting to taps.
        /// </summary>
        private void OnEnable()
        {
            m_ResourceContainer = GetComponent<ResourceContainer>();
            m_Renderer.gameObject.SetActive(true);
            m_PickUpEffect.Clear();
            m_SpawnEffect.Clear();

            m_LifeTimer = 0;
            m_WarningActive = false;
            Color color = m_Renderer.color;
            color.a = 1f;
            m_Renderer.color = color;

            GestureManager.OnGestureDetected += OnGestureDetected;
        }

        private void OnDisable()
        {
            GestureManager.OnGestureDetected -= OnGestureDetected;
        }

        private void Update()
        {
            if(m_LifeTimer > 0)
            {
                m_LifeTimer -= Time.deltaTime;
                // StartCoroutine runs AnimateWarning up to its first yield immediately, which sets
                // m_WarningActive before the next frame, so the coroutine is not started again
                // each frame.
                if(!m_WarningActive && m_LifeTimer < m_WarningDuration)
                {
                    StartCoroutine(AnimateWarning());
                }

                if(m_LifeTimer <= 0)
                {
                    ObjectPool.Despawn(gameObject);
                }
            }
        }

        /// <summary>
        /// Clears any stock from a previous use before adding, so the pickup holds only in_Amount
        /// of the one type, capped by the container's capacity.
        /// </summary>
        public void Initialise(Vector3 in_Position, FieldResource.ResourceType in_ResourceType, float in_Amount)
        {
            resources.RemoveAllResources();
            resources.AddResources(in_ResourceType, in_Amount);
            transform.position = m_StartPosition = in_Position;
            // Random offset of up to one unit on x and z at the same height; the drop animation
            // moves toward this point.
            m_TargetPosition = transform.position + new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f));

            InitialiseForResourceType(in_ResourceType);

            StartCoroutine(AnimateDrop());
        }

        public void Initialise(ResourceContainer in_ResourceContainer, FieldResource.ResourceType in_ResourceType)
        {
            // Pulls as much of the type from the source as this pickup's free capacity allows; the
            // source keeps the rest, and the pickup spawns at the source's position.
            resources.TransferResources(in_ResourceContainer, in_ResourceType);
            transform.position = m_StartPosition = in_ResourceContainer.transform.position;
            m_TargetPosition = transform.position + new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f));

            InitialiseForResourceType(in_ResourceType);

            StartCoroutine(AnimateDrop());
        }

        private void InitialiseForResourceType(FieldResource.ResourceType in_ResourceType)
        {
            m_ResourceType = in_ResourceType;
            // Resource types without a case keep the sprite and colours set on the previous use.
            switch (m_ResourceType)
            {
                case FieldResource.ResourceType.Nectar:
                {
                    m_Renderer.sprite = m_NectarSprite;
                    m_SpawnEffect.startColor = m_NectarEffectColor;
                    m_PickUpEffect.startColor = m_NectarEffectColor;
                    break;
                }

                case FieldResource.ResourceType.Pollen:
                {
                    m_Renderer.sprite = m_PollenSprite;
                    m_SpawnEffect.startColor = m_PollenEffectColor;
                    m_PickUpEffect.startColor = m_PollenEffectColor;
                    break;
                }

                case FieldResource.ResourceType.Water:
                {
                    m_Renderer.sprite = m_WaterSprite;
                    m_SpawnEffect.startColor = m_WaterEffectColor;
                    m_PickUpEffect.startColor = m_WaterEffectColor;
                    break;
                }

                case FieldResource.ResourceType.HoneyDew:
                {
                    m_Renderer.sprite = m_HoneyDewSprite;
                    m_SpawnEffect.startColor = m_HoneyDewEffectColor;
                    m_PickUpEffect.startColor = m_HoneyDewEffectColor;
                    break;
                }
            }
        }

        private IEnumerator AnimateDrop()
        {
            float timer = 0;
            float interpolationValue = 0;
            // Direction and distance from start to target are fixed once; each frame advances
            // along that line from the current position.
            Vector3 direction = (m_TargetPosition - m_StartPosition).normalized;
            float totalDistance = (m_TargetPosition - m_StartPosition).magnitude;
            // Ends at 99% of the way or after roughly two seconds of frames, whichever comes
            // first.
            while (interpolationValue <= 0.99f && timer < 2f)
            {
                // Height from the previous frame is dropped by measuring on the target's plane, so
                // progress counts only horizontal travel.
                Vector3 flatPosition = transform.position;
                flatPosition.y = m_TargetPosition.y;

                float currentDistance = (m_TargetPosition - flatPosition).magnitude;
                // Fraction of the horizontal path covered: a total of 1.0 with 0.25 left gives
                // 0.75. That fraction feeds both curves, so bounce height and speed follow
                // progress rather than time.
                interpolationValue = (totalDistance - currentDistance) / totalDistance;

                float height = m_DropBounceCurve.Evaluate(interpolationValue) * m_BounceHeight;
                float speed = m_DropSpeedCurve.Evaluate(interpolationValue) * m_DropSpeed * Time.deltaTime;

                Vector3 newPosition = flatPosition + (direction * speed) + Vector3.up * height;
                transform.position = newPosition;

                yield return new WaitForEndOfFrame();

                timer += Time.deltaTime;
            }

            // After a half-second pause the hover animation is triggered and the lifetime
            // countdown begins.
            yield return new WaitForSeconds(0.5f);

            GetComponent<Animator>().SetTrigger("Hover");

            m_LifeTimer = m_LifeTime;
        }

        /// <summary>
        /// Blinks while lifetime remains: alpha 0.1 for 0.1 s, then fully opaque for a gap between
        /// 0.02 and 0.5 s. The gap comes from m_WarningCurve evaluated at the used fraction of the
        /// warning period; with a 4 s warning and 2 s left the input is 0.5, and a curve value of
        /// 0.5 gives a gap of 0.26 s. A pickup setting the timer to zero ends the loop.
        /// </summary>
        private IEnumerator AnimateWarning()
        {
            m_WarningActive = true;

            float maxVisibleTime = 0.5f;
            float minVisibleTime = 0.02f;

            Color color = m_Renderer.color;
            while (m_LifeTimer > 0)
            {
                color.a = 0.1f;
                m_Renderer.color = color;
                yield return new WaitForSeconds(0.1f);

                color.a = 1f;
                m_Renderer.color = color;

                float interpolationValue = m_WarningCurve.Evaluate(1 - (m_LifeTimer / m_WarningDuration));
                yield return new WaitForSeconds(Mathf.Lerp(minVisibleTime, maxVisibleTime, interpolationValue));
            }

            m_WarningActive = false;
        }

        /// <summary>
        /// Called only by name through Invoke in OnGestureDetected, so renaming it silently stops
        /// the delayed despawn.
        /// </summary>
        private void Despawn()
        {
            ObjectPool.Despawn(gameObject);
        }

        /// <summary>
        /// Every enabled pickup receives every gesture, so each one raycasts against only its own
        /// sprite collider to see whether it was the one tapped.
        /// </summary>
        private void OnGestureDetected(Gesture in_Gesture)
        {
            try
            {
                if (in_Gesture.type == Gesture.Type.Tap)
                {
                    Vector2 screenPosition = GestureManager.Instance().GetTouchPosition();
                    Ray ray = Camera.main.ScreenPointToRay(screenPosition);
                    RaycastHit rh = new RaycastHit();

                    if (m_Renderer.GetComponent<Collider>().Raycast(ray, out rh, float.MaxValue))
                    {
                        HarvestParameters parameters = GameParams.globalParameters.GetHarvestParameters(m_ResourceType);
                        Color blimpColor = parameters != null ? parameters.color : new Color(1, 1, 1, 1);
                        Color outLineColor = parameters != null ? parameters.outlineColor : new Color(0, 0, 0, 1);

                        // The floating text shows the stored amount truncated to an integer, so
                        // 12.7 becomes "+12". White text with a black outline is used when no
                        // harvest parameters exist for the type.
                        GUIManager.Instance().CreateBlimp(transform.position, "+" + ((int)resources.GetAvailableResources(m_ResourceType)).ToString(), blimpColor, outLineColor);
                        Level.Instance().TransferHarvestedResources(m_ResourceContainer);
                        // Zeroing the lifetime stops Update's countdown and ends any blinking,
                        // leaving the delayed Despawn as the only route back to the pool while the
                        // pickup effect plays.
                        m_LifeTimer = 0;

                        m_Renderer.gameObject.SetActive(false);
                        m_PickUpEffect.Play();
                        Invoke("Despawn", 5f);
                    }
                }
            }
            catch(System.Exception ex)
            {
                // Exceptions from the handler are passed to ExceptionHandler rather than
                // propagating out of the gesture event.
                ExceptionHandler.HandleException(ex);
            }
        }
    }
}
