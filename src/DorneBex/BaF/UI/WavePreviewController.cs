/*
 * Shows a horizontal strip previewing the next wave at one enemy spawn point: a countdown item
 * first, then one item per unit type, merged from the wave config's sub-waves for this spawner.
 * Initialise must run before Show, because it builds the items and subscribes to WaveLogic's wave
 * events. Show activates the items, starts a once-per-second countdown coroutine, picks the side
 * the strip extends toward and computes target X positions. Update then eases the items toward
 * those targets each frame and stretches the background between the first and last item. Hide
 * slides every item back to x = 0 and then deactivates them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DorneBex.BaF.Game;
using DorneBex.BaF.Units;
using UnityEngine.UI;
using DorneBex.Utils;
using DorneBex.BaF.Config;
using DorneBex.BaF.Audio;

namespace DorneBex.BaF.UI
{
    public class WavePreviewController : MonoBehaviour
    {
        #region Private Attributes

        [SerializeField]
        private RectTransform m_WavePreviewItemPrefab;
        [SerializeField]
        private RectTransform m_WaveCountdownItemPrefab;
        [SerializeField]
        private RectTransform m_BGImageTransform;
        [SerializeField]
        private Color m_WaveActiveColor;
        [SerializeField]
        private Color m_WaveInactiveColor;

        private WaveLogic m_WaveLogic = null;
        private WaveConfig m_WaveConfig = null;

        /// <summary>
        /// Declared here but not read by the methods shown.
        /// </summary>
        private Vector3 m_ReferenceWorldPosition = Vector3.zero;

        // Cached Stuff
        private RectTransform       m_RectTransform = null;
        /// <summary>
        /// Countdown item's child parts, cached in Initialise so the countdown coroutine and the
        /// wave-start colour change can reach them directly.
        /// </summary>
        private Text                m_WaveCountdownLabel = null;
        private Image               m_WaveCountdownBackground = null;

        /// <summary>
        /// Set by Show and cleared by Hide. Update animates only while it is set, and Toggle uses
        /// it to pick which of the two to call.
        /// </summary>
        private bool                m_IsVisible = false;

        [SerializeField]
        private float m_HorizontalPadding = -10f;
        [SerializeField]
        private float m_FirstItemXDefault = 100f;
        [SerializeField]
        private float m_FirstItemXWide = 200f;
        /// <summary>
        /// X offset of the first visible item. It is reset to the default in Initialise and on wave
        /// start, and widened once fewer than 10 seconds remain before a wave.
        /// </summary>
        private float m_FirstItemXCurrent;

        /// <summary>
        /// Index 0 holds the countdown item when a config was given; HandleWaveStarted relies on
        /// that position.
        /// </summary>
        public List<ItemData>       m_Items = new List<ItemData>();
        [SerializeField]
        private float               m_Speed = 10f;
        private Coroutine           m_UpdateRoutine = null;

        private EnemySpawner        m_EnemySpawner = null;

        private float m_SideSwitchThreshold = 100f;
        /// <summary>
        /// Direction the strip extends: 1 for right, -1 for left. Every target X is multiplied by
        /// it.
        /// </summary>
        private float m_Side = -1f;
        #endregion

        #region Class Implementation
        #region Public functions
        void OnEnable()
        {
            m_RectTransform = GetComponent<RectTransform>();
        }

        void OnDisable()
        {
            if (m_WaveLogic != null)
            {
                m_WaveLogic.OnWaveStarted -= HandleWaveStarted;
                m_WaveLogic.OnWaveCompleted -= HandleWaveCompleted;
            }
        }

        void Update()
        {
            if (m_IsVisible)
            {
                CalculateSide();
                AnimateItemPositions();

                // Adjust size of first item if necessary
                if (m_FirstItemXCurrent == m_FirstItemXDefault &&
                   m_WaveLogic != null && 
                   m_WaveLogic.state == WaveLogic.State.WaitingForWave && 
                   m_WaveLogic.timeToNextWave < 10f)
                {
                    m_FirstItemXCurrent = m_FirstItemXWide;

                    if(m_WaveCountdownBackground != null)
                    {
                        m_WaveCountdownBackground.color = m_WaveActiveColor;
                    }
                    if(m_BGImageTransform != null)
                    {
                        m_BGImageTransform.GetComponent<Image>().color = m_WaveActiveColor;
                    }

                    // Re-layout is needed because every later item's target depends on the first
                    // item's X.
                    CalculateItemTargetPositions();
                }
            }
        }

        public void Initialise(WaveLogic in_WaveLogic, WaveConfig in_WaveConfig, EnemySpawner in_EnemySpawner)
        {
            m_EnemySpawner = in_EnemySpawner;

            // Clear Items
            for (int i = 0; i < m_Items.Count; i++)
            {
                Destroy(m_Items[i].transform.gameObject);
            }
            m_Items.Clear();

            m_WaveLogic = in_WaveLogic;
            m_WaveConfig = in_WaveConfig;

            m_RectTransform = GetComponent<RectTransform>();

            m_BGImageTransform.gameObject.SetActive(false);
            m_BGImageTransform.GetComponent<Image>().color = m_WaveInactiveColor;

            // Removing each handler before adding it keeps repeated Initialise calls from
            // registering the same handler twice.
            m_WaveLogic.OnWaveStarted -= HandleWaveStarted;
            m_WaveLogic.OnWaveStarted += HandleWaveStarted;
            m_WaveLogic.OnWaveCompleted -= HandleWaveCompleted;
            m_WaveLogic.OnWaveCompleted += HandleWaveCompleted;

            m_FirstItemXCurrent = m_FirstItemXDefault;

            if (in_WaveConfig != null)
            {

                // m_EnemySpawner was assigned above, and it must be set before this call, which
                // filters sub-waves by its ID.
                List<WaveUnitData> unitTypes = GetUnitTypes(in_WaveConfig);

                ItemData item = new ItemData();
                item.transform = RectTransform.Instantiate(m_WaveCountdownItemPrefab);
                item.transform.SetParent(transform);
                item.transform.localScale = Vector3.one;
                item.transform.anchoredPosition = Vector2.zero;
                // Items start inactive but marked visible, so Show activates them and the layout
                // includes them.
                item.transform.gameObject.SetActive(false);

                item.isVisible = true;

                // The countdown prefab must have children named Label and Background.
                m_WaveCountdownLabel = item.transform.FindChild("Label").GetComponent<Text>();
                m_WaveCountdownBackground = item.transform.FindChild("Background").GetComponent<Image>();

                m_Items.Add(item);

                for (int i = 0; i < unitTypes.Count; i++)
                {
                    item = new ItemData();
                    item.transform = RectTransform.Instantiate(m_WavePreviewItemPrefab);
                    item.transform.SetParent(transform);
                    item.transform.localScale = Vector3.one;
                    item.transform.anchoredPosition = Vector2.zero;
                    item.transform.gameObject.SetActive(false);
                    item.isVisible = true;

                    WavePreviewItemController itemController = item.transform.GetComponent<WavePreviewItemController>();
                    
                    itemController.unitType = unitTypes[i].unitType;
                    itemController.isArmored = unitTypes[i].isArmored;
                    itemController.amount = unitTypes[i].amount;

                    m_Items.Add(item);
                }
            }
        }

        public void Toggle()
        {
            // The GUIManager is notified before the state flips, on every toggle.
            GUIManager.Instance().HandleWavePreviewToggled();

            if (m_IsVisible)
            {
                Hide();
            }
            else
            {
                Show();
            }
        }

        public void Show()
        {
            m_IsVisible = true;

            for (int i = 0; i < m_Items.Count; i++)
            {
                if (m_Items[i].isVisible)
                {
                    m_Items[i].transform.gameObject.SetActive(true);
                }
            }

            m_BGImageTransform.gameObject.SetActive(true);

            // The countdown coroutine runs only while the preview is shown; Hide stops it.
            m_UpdateRoutine = StartCoroutine(UpdateWaveCountdown());

            // CalculateSide may already re-layout on a side change. The explicit call below covers
            // the case where the side stays the same.
            CalculateSide();

            CalculateItemTargetPositions();

            AudioManager.PlaySound(SoundType.UI_WavePreviewOpen);
        }

        public void Hide()
        {
            if (m_IsVisible)
            {
                m_IsVisible = false;

                // The hide animation runs in its own coroutine, and Update stops animating once
                // m_IsVisible is false. Only AnimateHide moves the items after this point.
                StartCoroutine(AnimateHide());

                if (m_UpdateRoutine != null)
                {
                    StopCoroutine(m_UpdateRoutine);
                }
                m_UpdateRoutine = null;

                AudioManager.PlaySound(SoundType.UI_WavePreviewClose);
            }
        }
        #endregion

        #region Private functions

        private IEnumerator AnimateHide()
        {
            // A target of zero, with either sign, gathers every item at the controller's origin.
            for (int i = 0; i < m_Items.Count; i++)
            {
                ItemData item = m_Items[i];
                item.targetX = 0;
            }

            bool finished = false;
            while (!finished)
            {
                AnimateItemPositions();
                finished = true;
                for (int i = 0; i < m_Items.Count; i++)
                {
                    // The loop ends when every item still in the layout is within 1 unit of zero.
                    if ((m_Items[i].isVisible || m_Items[i].transform.gameObject.activeSelf) && Mathf.Abs(m_Items[i].transform.anchoredPosition.x) >= 1.0f)
                    {
                        finished = false;
                    }
                }
                // Yields once per frame, so each pass advances the lerp by one frame's worth.
                yield return new WaitForEndOfFrame();
            }

            // Snaps the remaining sub-unit offsets to exactly zero before the items are
            // deactivated.
            FinalizeItemPositions();

            for (int i = 0; i < m_Items.Count; i++)
            {
                // isVisible is left untouched, so the next Show brings back the same set of items.
                m_Items[i].transform.gameObject.SetActive(false);
            }
            m_BGImageTransform.gameObject.SetActive(false);
        }

        /// <summary>
        /// Compares the controller's world X with the screen centre, with a dead zone on each side.
        /// With a screen width of 1000 and a threshold of 100, it switches to the right below 400
        /// and to the left above 600; between those values the current side is kept, which prevents
        /// flicker near the middle.
        /// </summary>
        private void CalculateSide()
        {
            if (m_Side != 1)
            {
                if (m_RectTransform.position.x < Screen.width * 0.5f - m_SideSwitchThreshold)
                {
                    m_Side = 1;
                    // The background's pivot moves to the edge nearest the first item so it grows
                    // in the same direction as the strip.
                    m_BGImageTransform.pivot = new Vector2(0, 0.5f);
                    CalculateItemTargetPositions();
                }
            }

            if (m_Side != -1)
            {
                if (m_RectTransform.position.x > Screen.width * 0.5f + m_SideSwitchThreshold)
                {
                    m_Side = -1;
                    m_BGImageTransform.pivot = new Vector2(1, 0.5f);
                    CalculateItemTargetPositions();
                }
            }
        }

        /// <summary>
        /// Accumulates widths from the first offset. With a first X of 100, item widths of 80,
        /// padding of -10 and a side of -1, the targets are -100, -170 and -240. Items that are
        /// neither visible nor active take no space.
        /// </summary>
        private void CalculateItemTargetPositions()
        {
            float xPos = m_FirstItemXCurrent;
            for (int i = 0; i < m_Items.Count; i++)
            {
                ItemData item = m_Items[i];

                if (item.isVisible || item.transform.gameObject.activeSelf)
                {
                    item.targetX = xPos * m_Side;
                    xPos += item.transform.sizeDelta.x + m_HorizontalPadding;
                }
            }
        }

        private void AnimateItemPositions()
        {
            UpdateItemPositions(Time.deltaTime * m_Speed);
        }

        private void FinalizeItemPositions()
        {
            UpdateItemPositions(1.0f);
        }

        /// <summary>
        /// Moves each laid-out item a fraction of the way toward its target; a fraction of 1 snaps
        /// it there. The background then starts at the first item and spans the absolute distance
        /// to the last item.
        /// </summary>
        private void UpdateItemPositions(float in_InterpolationValue)
        {
            RectTransform firstItem = null;
            RectTransform lastItem = null;

            for (int i = 0; i < m_Items.Count; i++)
            {
                ItemData item = m_Items[i];

                if (item.isVisible || item.transform.gameObject.activeSelf)
                {
                    if (firstItem == null)
                    {
                        firstItem = item.transform;
                    }
                    lastItem = item.transform;

                    float currentPos = Mathf.Lerp(item.transform.anchoredPosition.x, item.targetX, in_InterpolationValue);
                    item.transform.anchoredPosition = new Vector2(currentPos, 0.0f);
                }
            }

            // If no item is laid out, the background keeps its previous position and size.
            if (firstItem != null && lastItem != null)
            {
                m_BGImageTransform.anchoredPosition = firstItem.anchoredPosition;
                m_BGImageTransform.sizeDelta = new Vector2(Mathf.Abs(firstItem.anchoredPosition.x - lastItem.anchoredPosition.x), m_BGImageTransform.sizeDelta.y);
            }
        }

        /// <summary>
        /// Keeps only the sub-waves whose spawn point equals this spawner's ID and merges them by
        /// unit type. For example, sub-waves of one type with amounts 5 and 3, one of them Armor,
        /// produce a single armored entry of 8. Types keep their order of first appearance.
        /// </summary>
        private List<WaveUnitData> GetUnitTypes(WaveConfig in_WaveConfig)
        {
            List<WaveUnitData> unitTypes = new List<WaveUnitData>();

            for (int s = 0; s < in_WaveConfig.subWaves.Length; s++)
            {
                UnitSpawnData spawnData = in_WaveConfig.subWaves[s];

                if (spawnData.spawnPoint == m_EnemySpawner.ID)
                {
                    WaveUnitData unitData = new WaveUnitData();
                    unitData.unitType = spawnData.unitType;
                    // Both Armor and HealArmor strengths count as armored.
                    unitData.isArmored = spawnData.strengh == DorneBex.BaF.Game.Level.Strengh.Armor || spawnData.strengh == DorneBex.BaF.Game.Level.Strengh.HealArmor;
                    unitData.amount = spawnData.amount;


                    bool addNew = true;
                    // Check if type already exists
                    for (int i = 0; i < unitTypes.Count; i++)
                    {
                        // Entries are unique by type, so at most one entry matches.
                        if (unitTypes[i].unitType == unitData.unitType)
                        {
                            if (unitData.isArmored)
                            {
                                unitTypes[i].isArmored = true;
                            }
                            unitTypes[i].amount += spawnData.amount;
                            addNew = false;
                        }
                    }

                    if (addNew)
                    {
                        unitTypes.Add(unitData);
                    }
                }
            }
            return unitTypes;
        }

        private IEnumerator UpdateWaveCountdown()
        {
            while(true)
            {
                if(m_WaveCountdownLabel != null && m_WaveLogic != null && m_WaveLogic.state == WaveLogic.State.WaitingForWave)
                {
                    // F0 rounds to whole seconds, so 7.6 is displayed as 8s. The label only
                    // changes while waiting for a wave; otherwise it keeps its last text.
                    m_WaveCountdownLabel.text = m_WaveLogic.timeToNextWave.ToString("F0") + "s";
                }

                yield return new WaitForSeconds(1.0f);
            }
        }
        #endregion

        #endregion

        #region EVENTHANDLER

        public void OnCloseButtonPressed()
        {
            try
            {
                Destroy(gameObject);
            }
            catch (System.Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }

        }

        private void HandleWaveStarted(int in_Wave)
        {
            // Hides the countdown item for good: clearing isVisible removes it from the layout,
            // and the re-layout lets the unit items move into its place.
            if (m_Items.Count > 0)
            {
                m_Items[0].isVisible = false;
                m_Items[0].transform.gameObject.SetActive(false);
            }

            m_FirstItemXCurrent = m_FirstItemXDefault;
            CalculateItemTargetPositions();
        }

        private void HandleWaveCompleted(int in_Wave)
        {
            if (m_BGImageTransform != null)
            {
                // Only the strip background returns to the inactive colour; the countdown item's
                // background is not changed here.
                m_BGImageTransform.GetComponent<Image>().color = m_WaveInactiveColor;
            }
        }
        #endregion

        #region Helper Classes/Structs
        [System.Serializable]
        public class ItemData
        {
            /// <summary>
            /// Target anchored X, already carrying the side's sign.
            /// </summary>
            public float            targetX = 0.0f;
            public RectTransform    transform = null;
            /// <summary>
            /// Whether the item takes part in Show and in the layout. Items that are still active
            /// also take part while the hide animation runs.
            /// </summary>
            public bool isVisible = false;
        }

        public class WaveUnitData
        {
            public UnitManager.UnitType unitType = UnitManager.UnitType.None;
            public int amount = 0;
            public bool isArmored = false;
        }
        #endregion
    }
}
