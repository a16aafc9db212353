/*
 * Configures and runs one hex-menu entry that places a tower on the tile the menu was opened on.
 * Initialise(FriendlyUnitAttributeContainer) stores the tower data and tints the button from its
 * category. Initialise() then copies type, price and icon from that data and shows the button
 * either normally or as a locked, half-transparent frame. When pressed, Execute asks the level for
 * a building and snaps it to the axial coordinates under the menu's context object. It then raises
 * the static OnTowerBuiltOnHexTile event and swaps the grid tile for a tower tile.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DorneBex.BaF.ScriptSequence;
using DorneBex.BaF.Config;
using DorneBex.BaF.Units;
using DorneBex.BaF.Hex;
using DorneBex.BaF.SFX;
using DorneBex.BaF.Game;
using DorneBex.BaF.Persistence;
using DorneBex.Utils;


namespace DorneBex.BaF.UI {
    /// <summary>
    /// Tower Building Menu Button to be hooked up in unity. For use in conjunction with HexMenu.
    /// </summary>
    public class BuildTowerButton : PurchaseBaseButton {
        
        #region Constructors+Destructor
        #endregion
        
        #region Unity Events
        #endregion

        #region Variables
        /// <summary>
        /// Set in the inspector, but overwritten through unitType whenever Initialise() runs with
        /// tower data, so the unlock check and Execute then use the data's type.
        /// </summary>
        [SerializeField] private UnitManager.UnitType m_UnitType;
        [SerializeField] private Image m_TowerIcon;
        [SerializeField] private Image m_LockIcon;
        /// <summary>
        /// Both frame images are found by child name only in
        /// Initialise(FriendlyUnitAttributeContainer); Initialise() dereferences them whenever
        /// tower data is set, so data assigned through the towerData property alone leaves them
        /// null at that point.
        /// </summary>
        private Image m_BackgroundImage;
        private Image m_FrameImage;
        private FriendlyUnitAttributeContainer m_TowerData = null;
        
        public delegate void DelegateTowerBuiltOnHexTile(Building in_Tower, HexTile in_HexTile);
        /// <summary>
        /// Static, so subscribers hear builds from every BuildTowerButton instance; it fires before
        /// the tile is replaced, so the tile passed in is the grid's tile from before the build and
        /// may be null.
        /// </summary>
        public static event DelegateTowerBuiltOnHexTile OnTowerBuiltOnHexTile;
        #endregion
        
        #region Public Methods
        public bool Initialise(FriendlyUnitAttributeContainer in_TowerData) {
            m_TowerData = in_TowerData;
            
            // Expects children named exactly "Background" and "Frame" carrying Image components; a
            // missing child gives null and the GetComponent call on it then throws.
            m_BackgroundImage = transform.FindChild("Background").GetComponent<Image>();
            m_FrameImage = transform.FindChild("Frame").GetComponent<Image>();
            // Button and icon tint depend only on the category lookup for this tower's category.
            m_BackgroundImage.color = GameParams.globalParameters.GetTowerCategoryData(in_TowerData.category).hexButtonColor;
            m_TowerIcon.color = GameParams.globalParameters.GetTowerCategoryData(in_TowerData.category).iconColor;

            // Runs the override below, which finishes the setup from m_TowerData and then the base
            // initialisation.
            return Initialise();
        }
        
        public override bool Initialise() {
            if (m_TowerData != null) {
                // Assigning through the property writes m_UnitType, which the unlock check a few
                // lines down reads.
                unitType = m_TowerData.unitType;
                price = m_TowerData.price;
                icon = m_TowerData.hexMenuIcon;
                if (PersistenceManager.IsTowerUnlocked(m_UnitType)) {
                    m_BackgroundImage.enabled = true;
                    m_PriceLabel.enabled = true;
                    m_TowerIcon.enabled = true;
                    m_FrameImage.color = new Color(1f, 1f, 1f, 1f);
                    m_CanBeDeactivated = true;
                } else {
                    // A locked tower hides the inactive overlay, background, price and icon, draws
                    // the frame at alpha 0.5 and clears m_CanBeDeactivated.
                    m_InactiveOverlay.enabled = false;
                    m_BackgroundImage.enabled = false;
                    m_PriceLabel.enabled = false;
                    m_TowerIcon.enabled = false;
                    m_FrameImage.color = new Color(1f, 1f, 1f, 0.5f);
                    m_CanBeDeactivated = false;
                }
            }
            
            // With m_TowerData null, the inspector values for type and icon are kept as they are.
            return base.Initialise();
        }		
        
        protected override void OnDisabled() {
            try {
                base.OnDisabled();
            }
            catch (Exception e) {
                ExceptionHandler.HandleException(e);
            }
        }
        
        /// <summary>
        /// Builds a tower on the HexTile.
        /// </summary>
        public override void Execute () {
            base.Execute();
            
            InteractionData interactionData = new InteractionData();
            interactionData.unitType = m_UnitType;
            // A failed check returns after base.Execute has already run, so no building is
            // produced.
            if(!ValidateInteraktion(ScriptSequence.InteractionType.BuildTower, interactionData))
                return;
            Building tower = Level.Instance().ProduceBuilding(m_UnitType);
            // The else branch logs for either case: a null building or a menu without a context
            // object.
            if (tower != null && parentMenu.contextObject != null) {
                
                // The world position of the object the menu was opened on decides the tower's hex;
                // it is converted back to axial coordinates on the level's grid.
                AxialCoords newCoords = Level.Instance().GetHexGrid().ConvertWorldCoordsToAxialCoords(parentMenu.contextObject.transform.position);
                tower.coords = newCoords;
                FXManager.GetFXInstance(FXManager.FXTypes.BuildTower, tower.transform.position, new Quaternion());
                
                HexTile targetHexTile = Level.Instance().GetHexGrid().GetHexTile(newCoords);
                
                // The null check avoids invoking the event when nothing has subscribed.
                if (OnTowerBuiltOnHexTile != null) {
                    OnTowerBuiltOnHexTile.Invoke(tower, targetHexTile);
                }
                
                if (targetHexTile != null) {
                    // Only an existing tile is replaced, and the replacement Tower tile is created
                    // by HexGridManager rather than by the level's grid.
                    Level.Instance().GetHexGrid().ReplaceHexTile(targetHexTile, HexGridManager.Instance().CreateHexTile(HexTile.TileType.Tower), false);
                }
                
                // The price blimp for towers is placed at Vector3.zero, whereas CreateWorkerButton
                // places its blimp at the hive position.
                CreatePriceBlimp(Vector3.zero);
                
            } else {
                Debug.LogError("Building instantiation failed.");
            }
        }
        
        /// <summary>
        /// Check requirements.
        /// </summary>
        public override bool RequirementsMet() {	
            // A locked tower never passes, whatever the base check returns.
            return base.RequirementsMet() && PersistenceManager.IsTowerUnlocked(m_UnitType);
        }
        
        public UnitManager.UnitType unitType {
            get { return m_UnitType; }
            set { m_UnitType = value; }
        }
        
        public Sprite icon {
            get { return m_TowerIcon.sprite; }
            set { m_TowerIcon.sprite = value; }
        }
        
        public FriendlyUnitAttributeContainer towerData {
            get { return m_TowerData; }
            set { m_TowerData = value; }
        }
        #endregion	
        
        #region Private Methods
        #endregion
        
        #region Delegated Methods
        #endregion
    }
}
