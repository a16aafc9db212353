/*
 * Drives the hex-menu entry that spawns a worker bee next to the hive. Initialise reads price and
 * icon for m_UnitType from the unit database and sets the first active state. OnUpdate fills the
 * cooldown image from the level's normalized worker cooldown and re-evaluates availability once
 * that reaches zero. Execute spawns the unit only when requirements pass and the cooldown is over,
 * then moves the camera to it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DorneBex.BaF.ScriptSequence;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Units;
using DorneBex.BaF.Game;
using DorneBex.Utils;
using DorneBex.BaF.Config;
using DorneBex.BaF.Audio;


namespace DorneBex.BaF.UI {
    /// <summary>
    /// Worker Bee Spawn Button to be hooked up in unity. For use in conjunction with HexMenu.
    /// </summary>
    public class CreateWorkerButton : PurchaseBaseButton {
        #region Constructors+Destructor
        #endregion
        
        #region Unity Events
        #endregion

        #region Variables
        [SerializeField] private Image m_TowerIcon;
        [SerializeField] private Image m_CooldownImage;
        /// <summary>
        /// Defaults to WorkerBee, but the inspector or the unitType property can change it; it
        /// selects both the database entry and the unit that is spawned.
        /// </summary>
        [SerializeField] private UnitManager.UnitType m_UnitType = UnitManager.UnitType.WorkerBee;
        #endregion
        
        #region Public Methods
        public override bool RequirementsMet() {
            // Blocks purchase while the level is not running, on top of the base checks.
            return base.RequirementsMet() && Level.Instance().running;
        }
        public override bool Initialise() {
            FriendlyUnitAttributeContainer unitData = GameParams.unitDB.GetFriendlyUnitData(m_UnitType);
            price = unitData.price;
            icon = unitData.icon;
            
            // Availability is decided once here, and afterwards only in OnUpdate while no cooldown
            // remains.
            SetActive(RequirementsMet());
            return base.Initialise();
        }
        
        protected override void OnUpdate() {
            try {
                base.OnUpdate();
                
                float cooldown = Level.Instance().GetRemainingNormalizedWorkerCooldown();
                // While cooldown is above 0 the image fill tracks it, e.g. 0.4 shows a 40% filled
                // image, and availability is left unchanged.
                if (cooldown > 0f) {
                    m_CooldownImage.fillAmount = cooldown;
                } else {
                    // The fill is reset to 0 only once when the cooldown ends, but availability is
                    // re-checked every frame from then on, so the button follows the level's
                    // running state.
                    if (m_CooldownImage.fillAmount > 0f) {
                        m_CooldownImage.fillAmount = 0f;
                    }
                    SetActive(RequirementsMet());
                }
                
            }
            catch (Exception e) {
                ExceptionHandler.HandleException(e);
            }
        }

        /// <summary>
        /// Spawn a new Worker Bee.
        /// </summary>
        public override void Execute () {
            // While requirements fail or cooldown remains above 0, nothing runs at all, not even
            // base.Execute.
            if (RequirementsMet() && Level.Instance().GetRemainingNormalizedWorkerCooldown() <= 0f) {
                base.Execute();
                if(!ValidateInteraktion(ScriptSequence.InteractionType.BuildBee, new InteractionData()))
                    return;
                MobileUnit spawnedBee = Level.Instance().ProduceMobileUnit(m_UnitType);
                if (spawnedBee != null) {
                    // The bee is placed at a fixed axial offset from the hive, e.g. a hive at (q
                    // 3, r 1) gives (q 1, r 3).
                    spawnedBee.coords = new AxialCoords(BeeHive.Instance().coords.q - 2, BeeHive.Instance().coords.r + 2);
                    // A random offset of up to 0.25 on x and z keeps bees spawned one after
                    // another from sitting at exactly the same spot.
                    spawnedBee.transform.position += new Vector3(UnityEngine.Random.Range(-0.25f, 0.25f), 0f, UnityEngine.Random.Range(-0.25f, 0.25f));
                    // Yaw is 150 degrees plus or minus 30, so the bee faces somewhere between 120
                    // and 180 degrees about the up axis.
                    spawnedBee.transform.rotation = Quaternion.AngleAxis(150+UnityEngine.Random.Range(-30f, 30f), Vector3.up);
                    AudioManager.PlaySound(SoundType.Game_BeeCreated, spawnedBee.transform.position);

                    
                    
                    CreatePriceBlimp(BeeHive.Instance().transform.position);
                    // Scrolls the camera so the new bee is brought onto the screen.
                    GameCam.Instance().ScrollTransformInScreen(spawnedBee.transform, Vector3.up);
                } else {
                    Debug.LogError("Unit instantiation failed for type " + m_UnitType.ToString());
                } 
            }
        }
        
        public UnitManager.UnitType unitType {
            get { return m_UnitType; }
            set { m_UnitType = value; }
        }
        
        /// <summary>
        /// Null-safe so the button works without an assigned icon image; the getter then returns
        /// null and the setter drops the value.
        /// </summary>
        public Sprite icon {
            get {
                if (m_TowerIcon != null) {
                    return m_TowerIcon.sprite;
                } 
                return null; 
            }
            set {
                if (m_TowerIcon != null) {
                    m_TowerIcon.sprite = value;
                }
            }
        }
        #endregion	

        #region Private Methods
        #endregion

        #region Delegated Methods
        #endregion
    }
}
