/*
 * Drives the button that spends a stored Black Ninja Wasp item. OnEnable clones the wasp once,
 * reads the cooldown and the stock, and subscribes to stock changes from PersistenceManager. A
 * click that the script sequence allows fires the wasp, uses up one item, saves the new count and
 * starts the cooldown. If the stock is zero, the click opens the shop instead. Update runs the
 * cooldown down and makes the button usable again only once the timer has run out and stock
 * remains.
 */
using UnityEngine;
using UnityEngine.UI;
using DorneBex.BaF.Persistence;
using DorneBex.Utils;
using DorneBex.BaF.Premium;
using DorneBex.BaF.Config;
using DorneBex.BaF.ScriptSequence;
using DorneBex.BaF.Units;

namespace DorneBex.BaF.UI {
	public class BlackNinjaWaspButtonController : MonoBehaviour {
		[SerializeField]
		private Image m_CooldownSprite;
		[SerializeField]
		private Image m_InactiveOverlay;
		[SerializeField]
		private BlackNinjaWasp m_Ninja;
		[SerializeField]
		private Text m_Label;

		private Button m_Button;

		/// <summary>
		/// Full cooldown length in seconds, read from the special unit data each time the component
		/// is enabled.
		/// </summary>
		private float m_Cooldown;
		/// <summary>
		/// Seconds of cooldown left; anything at or below zero means the cooldown is not running.
		/// </summary>
		private float m_CurrentTime;
		private int m_Amount;

		/// <summary>
		/// Set to false both by a click and by running out of stock; only Update sets it back to
		/// true.
		/// </summary>
		private bool m_IsActivatable = true;
		private bool m_NinjaSpawned = false;

		void OnEnable () {
			if ( !m_NinjaSpawned ) {
				// The serialized reference is swapped for a scene clone, and the flag keeps a
				// second enable from cloning the clone.
				m_Ninja = Instantiate( m_Ninja.gameObject ).GetComponent<BlackNinjaWasp>();
				m_NinjaSpawned = true;
			}
			m_Cooldown = GameParams.unitDB.GetSpecialUnitData( UnitManager.SpecialUnityType.BlackNinjaWasp ).cooldownTime;
			m_Button = GetComponent<Button>();
			UpdateAmount();

			// Removing the handler before adding it keeps repeated enables from subscribing it
			// twice.
			PersistenceManager.OnPremiumItemAmountChanged -= OnPremiumItemAmountChanged;
			PersistenceManager.OnPremiumItemAmountChanged += OnPremiumItemAmountChanged;
		}

		void OnDisable () {
			PersistenceManager.OnPremiumItemAmountChanged -= OnPremiumItemAmountChanged;
		}

		void Update () {
			if ( m_CurrentTime > 0f ) {
				// tick the cooldown
				m_CurrentTime -= Time.deltaTime;
				// Fill is the fraction of cooldown left, e.g. a 10 s cooldown with 6 s left gives
				// 0.6. The value can dip just below zero, and the branch below handles that on the
				// next frame.
				m_CooldownSprite.fillAmount = m_CurrentTime / m_Cooldown;
			} else if ( !m_IsActivatable && m_Amount > 0 ) {
				// cooldown has expired, make button activatable again
				SetButtonActivatable();
			}
		}

		void OnDestroy () {
		}

		private void SetButtonWaiting () {
			m_CooldownSprite.enabled = true;
		}

		private void SetButtonActivatable () {
			m_CooldownSprite.enabled = false;
			m_Button.interactable = true;
			m_InactiveOverlay.enabled = false;
			m_IsActivatable = true;
		}

		private void DeactivateButton () {
			m_InactiveOverlay.enabled = true;
			m_IsActivatable = false;
		}

		private void UpdateAmount () {
			m_Amount = PersistenceManager.GetPremiumItemAmount( PremiumItemType.BlackNinjaWasp );
			m_Label.text = m_Amount.ToString();

			if ( m_Amount <= 0 ) {
				DeactivateButton();
			} else {
				// Only the overlay is hidden here; m_IsActivatable stays false until Update sees
				// that the cooldown has ended.
				m_InactiveOverlay.enabled = false;
			}
		}

		public void OnButtonClicked () {
			try {
				// A running script sequence can reject the interaction, and then the click does
				// nothing at all.
				if ( !ScriptSequenceManager.ValidateInteraction( InteractionType.BlackNinjaWaspButton, new InteractionData() ) ) {
					return;
				}

				// A click with stock left but a cooldown still running falls through both branches
				// and is ignored.
				if ( m_IsActivatable && m_CurrentTime <= 0f && m_Amount > 0 ) {
					m_IsActivatable = false;
					m_CurrentTime = m_Cooldown;
					m_Ninja.Attack();
					m_Amount--;
					m_Label.text = m_Amount.ToString();
					PersistenceManager.SetPremiumItemAmount( PremiumItemType.BlackNinjaWasp, m_Amount );
					SetButtonWaiting();
					m_CooldownSprite.fillAmount = 1f;
				} else if ( m_Amount == 0 ) {
					ShopMenu _Menu = MenuManager.Instance().OpenMenu( MenuID.Shop ) as ShopMenu;
					_Menu.OpenTab( ShopMenu.NINJAWASP_TAB );
				}
			} catch ( System.Exception e ) {
				ExceptionHandler.HandleException( e );
			}
		}

		void OnPremiumItemAmountChanged ( PremiumItemType in_ItemType, int in_NewAmount, int in_Delta ) {
			try {
				if ( in_ItemType == PremiumItemType.BlackNinjaWasp ) {
					UpdateAmount();
				}
			} catch ( System.Exception e ) {
				ExceptionHandler.HandleException( e );
			}
		}
	}
}
