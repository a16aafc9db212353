/*
 * Shows a scaled range ring for a friendly building while its hex menu is open. Initialise parents
 * the object under the unit and subscribes to level-up, proximity-collider, efficiency and
 * selection events. Each of these recomputes a target scale equal to twice the building's
 * proximity radius, and Update eases the renderer's scale toward that target every frame.
 * Selecting the unit makes the ring grow from unit scale; closing the hex menu shrinks it toward
 * zero and then hides it. Initialise must run before the ring is shown, because UpdateSize reads
 * the unit data.
 */
namespace DorneBex.BaF.Units
{
    using UnityEngine;

    using Utils;
    using UI;

    public class RangeOfInfluenceVisController : MonoBehaviour
    {
        /// <summary>
        /// This transform's scale is animated, and its GameObject is toggled to show or hide the
        /// ring.
        /// </summary>
        [SerializeField] private Transform m_Renderer = null;
        /// <summary>
        /// These are per-frame lerp rates that Update picks by m_AnimationMode; a higher value
        /// approaches the target faster.
        /// </summary>
        [SerializeField] private float m_OpenSmoothing = 4.0f;
        [SerializeField] private float m_CloseSmoothing = 4.0f;
        [SerializeField] private float m_LevelUpSmoothing = 1.0f;

        private FriendlyUnitData m_UnitData = null;
        private HexMenuContextObject m_ContextObject = null;
        /// <summary>
        /// Update moves toward this scale; UpdateSize sets it, and OnHexMenuClosed sets it to zero.
        /// </summary>
        private Vector3 m_TargetScale = Vector3.one;
        private bool m_IsLevelUpAnimation = false;
        private AnimationMode m_AnimationMode = AnimationMode.Open;


        /// <summary>
        /// Selects which smoothing rate Update uses. Close also makes Update hide the ring once the
        /// target is reached.
        /// </summary>
        private enum AnimationMode
        {
            Open,
            Close,
            LevelUp
        }

        /// <summary>
        /// Each handler is removed before it is added, so repeated enable cycles after Initialise
        /// leave exactly one handler per event. On the first enable both fields are still null, so
        /// only the static hex menu event is subscribed.
        /// </summary>
        void OnEnable ()
        {
            if(this.m_UnitData != null)
            {
                this.m_UnitData.OnUnitLevelUp -= this.OnLevelUp;
                this.m_UnitData.OnUnitLevelUp += this.OnLevelUp;
                this.m_UnitData.GetComponent<Tower>().OnUpdateProximityCollider -= this.OnUpdateProximityCollider;
                this.m_UnitData.GetComponent<Tower>().OnUpdateProximityCollider += this.OnUpdateProximityCollider;
                this.m_UnitData.OnEfficiencyChanged -= HandleOnEfficiencyChanged;
                this.m_UnitData.OnEfficiencyChanged += HandleOnEfficiencyChanged;
            }

            if(this.m_ContextObject != null)
            {
                this.m_ContextObject.OnContextObjectSelected -= this.OnContextObjectSelected;
                this.m_ContextObject.OnContextObjectSelected += this.OnContextObjectSelected;
                this.m_ContextObject.OnContextObjectDeselected -= this.OnContextObjectDeselected;
                this.m_ContextObject.OnContextObjectDeselected += this.OnContextObjectDeselected;
            }

            GUIManager.OnHexMenuClosed -= this.OnHexMenuClosed;
            GUIManager.OnHexMenuClosed += this.OnHexMenuClosed;

            // The ring starts hidden and appears only when the unit is selected.
            SetVisible(false);
        }

        /// <summary>
        /// Unsubscribes from the unit and static events so a disabled ring stops reacting, and the
        /// static GUIManager event no longer holds a reference to it.
        /// </summary>
        void OnDisable()
        {
            if(this.m_UnitData != null)
            {
                this.m_UnitData.OnUnitLevelUp -= this.OnLevelUp;
                this.m_UnitData.OnEfficiencyChanged -= HandleOnEfficiencyChanged;
                this.m_UnitData.GetComponent<Tower>().OnUpdateProximityCollider -= this.OnUpdateProximityCollider;
            }

            if(this.m_ContextObject != null)
            {
                this.m_ContextObject.OnContextObjectSelected -= this.OnContextObjectSelected;
                this.m_ContextObject.OnContextObjectDeselected -= this.OnContextObjectDeselected;
            }

            GUIManager.OnHexMenuClosed -= this.OnHexMenuClosed;
        }

        void Update()
        {
            // Unity's Vector3 equality is approximate, so the easing eventually counts as having
            // arrived.
            if(this.m_TargetScale != this.m_Renderer.localScale)
            {
                float animationSmoothing = 1.0f;
                switch(m_AnimationMode)
                {
                    case AnimationMode.Open: animationSmoothing = this.m_OpenSmoothing; break;
                    case AnimationMode.Close: animationSmoothing = this.m_CloseSmoothing; break;
                    case AnimationMode.LevelUp: animationSmoothing = this.m_LevelUpSmoothing; break;
                }
                // Each frame the scale covers smoothing × deltaTime of the remaining gap. At
                // smoothing 4 and 60 fps that is about 6.7% per frame, so the approach slows as
                // the scale nears the target.
                this.m_Renderer.localScale = Vector3.Lerp(this.m_Renderer.localScale, this.m_TargetScale, animationSmoothing * Time.deltaTime);
            }
            else if(m_AnimationMode == AnimationMode.Close)
            {
                // Once a close animation reaches near-zero scale, the renderer is hidden, and only
                // once.
                if(this.m_Renderer.gameObject.activeSelf)
                {
                    SetVisible(false);
                }
            }
        }

        /// <summary>
        /// Showing restarts from unit scale in Open mode, so the ring visibly grows to its target;
        /// hiding only deactivates the renderer.
        /// </summary>
        public void SetVisible(bool in_Visible)
        {
            this.m_Renderer.gameObject.SetActive(in_Visible);
            if(in_Visible)
            {
                this.m_Renderer.localScale = Vector3.one;
                this.m_AnimationMode = AnimationMode.Open;
                this.UpdateSize();
            }
        }

        /// <summary>
        /// Unlike SetVisible, this snaps straight to the current target in LevelUp mode, so any
        /// later target change eases at the level-up rate.
        /// </summary>
        public void SetVisibleForIncrease(bool in_Visible)
        {
            this.m_Renderer.gameObject.SetActive(in_Visible);
            if(in_Visible)
            {
                this.UpdateSize();
                this.m_AnimationMode = AnimationMode.LevelUp;
                // UpdateSize runs first, so this snap uses the freshly computed target.
                this.m_Renderer.localScale = this.m_TargetScale;
            }
        }

        /// <summary>
        /// A null argument leaves the controller untouched.
        /// </summary>
        public void Initialise(FriendlyUnitData in_UnitData)
        {
            if(in_UnitData != null)
            {
                this.m_UnitData = in_UnitData;

                this.m_UnitData.OnUnitLevelUp -= this.OnLevelUp;
                this.m_UnitData.OnUnitLevelUp += this.OnLevelUp;
                this.m_UnitData.GetComponent<Tower>().OnUpdateProximityCollider -= this.OnUpdateProximityCollider;
                this.m_UnitData.GetComponent<Tower>().OnUpdateProximityCollider += this.OnUpdateProximityCollider;
                this.m_UnitData.OnEfficiencyChanged -= HandleOnEfficiencyChanged;
                this.m_UnitData.OnEfficiencyChanged += HandleOnEfficiencyChanged;

                // The unit must also carry a HexMenuContextObject and a Tower, because both are
                // used here without a null check.
                this.m_ContextObject = this.m_UnitData.GetComponent<HexMenuContextObject>();
                this.m_ContextObject.OnContextObjectSelected -= this.OnContextObjectSelected;
                this.m_ContextObject.OnContextObjectSelected += this.OnContextObjectSelected;
                this.m_ContextObject.OnContextObjectDeselected -= this.OnContextObjectDeselected;
                this.m_ContextObject.OnContextObjectDeselected += this.OnContextObjectDeselected;

                // Parenting makes the ring follow the unit; the small upward offset lifts it just
                // above the unit's origin.
                base.transform.SetParent(this.m_UnitData.transform);
                base.transform.localScale = Vector3.one;
                base.transform.localPosition = new Vector3(0,0.001f,0);

                UpdateSize();
            }
        }

        /// <summary>
        /// Only the watch tower types are scaled by current efficiency. For example, a proximity
        /// radius of 3 at efficiency 0.5 gives a target of 3 on every axis, while other types would
        /// get 6.
        /// </summary>
        public void UpdateSize()
        {
            float efficiency = 1f;
			if(this.m_UnitData.unitType == UnitManager.UnitType.WatchTower || 
                this.m_UnitData.unitType == UnitManager.UnitType.WatchTower_Upgrade1 || 
                this.m_UnitData.unitType == UnitManager.UnitType.WatchTower_Upgrade2 )
            {
                efficiency = this.m_UnitData.currentEfficiency;
            }
			this.m_TargetScale = Vector3.one * this.m_UnitData.GetComponent<Building>().proximityRadius * 2.0f * efficiency;
        }

        #region events
        private void OnLevelUp(FriendlyUnitData in_UnitData, int in_NewLevel) 
        {
            try
            {
                // With the default rates, level-up smoothing is 1 against 4 for opening, so growth
                // to the new radius is slower and easier to see.
                this.m_AnimationMode = AnimationMode.LevelUp;
                this.UpdateSize();
            }
            catch(System.Exception exception) 
            {
                ExceptionHandler.HandleException(exception);
            }
        }

        private void OnContextObjectSelected(HexMenuContextObject in_ContextObject)
        {
            try
            {
                this.SetVisible(true);
            }
            catch(System.Exception exception) 
            {
                ExceptionHandler.HandleException(exception);
            }
        }

        private void OnContextObjectDeselected(HexMenuContextObject in_ContextObject)
        {
            try
            {
                
            }
            catch(System.Exception exception) 
            {
                ExceptionHandler.HandleException(exception);
            }
        }

        private void OnHexMenuClosed()
        {
            try
            {
                // A zero target in Close mode makes Update shrink the ring and then hide it.
                this.m_TargetScale = Vector3.zero;
                this.m_AnimationMode = AnimationMode.Close;
            }
            catch(System.Exception exception) 
            {
                ExceptionHandler.HandleException(exception);
            }
        }

        private void OnUpdateProximityCollider(float in_Value)
        {
            try
            {
                // Only the target changes; the current animation mode and its rate are kept.
                this.UpdateSize();
            }
            catch(System.Exception exception) 
            {
                ExceptionHandler.HandleException(exception);
            }
        }

        #endregion

        #region efficiency
        void HandleOnEfficiencyChanged (float in_CurrentEfficiency)
        {
            try
            {
                UpdateSize ();
            }
            catch(System.Exception exception) 
            {
                ExceptionHandler.HandleException(exception);
            }
        }
        #endregion
    

        /// <summary>
        /// Returns true while the renderer object is active, which includes the whole close
        /// animation until Update hides it.
        /// </summary>
        public bool isVisible()
        {
            return this.m_Renderer.gameObject.activeSelf;
        }

    }
}
