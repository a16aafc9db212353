/*
 * Drives a button that lets the player place a dung beetle ball from a stock of premium items kept
 * by PersistenceManager. When the button is ready, off cooldown and stock is positive, a click
 * spawns the ball prefab and shows a cancel sprite, and a second click destroys the ball again.
 * When the ball reports its launch, the stock is decremented and saved, and a cooldown starts
 * whose remaining fraction fills the cooldown image each frame. With zero stock a click opens the
 * shop tab instead, and stock changes raised elsewhere re-read the amount through the persistence
 * event. A static instance lets other code ask whether a ball is currently held.
 */
namespace DorneBex.BaF.UI
{

  #region Using Statements
  using UnityEngine;
  using UnityEngine.UI;

  using DorneBex.BaF.Persistence;
  using DorneBex.BaF.Game;
  using DorneBex.BaF.Units;
  using DorneBex.Utils;
  using DorneBex.BaF.Config;
  using Premium;
  using ScriptSequence;
  #endregion

  public class DungBeetleBallButtonController : MonoBehaviour
  {
    /// <summary>
    /// Set in Awake, so the last instance to awake wins; it is read only by IsDungBeetleSelected.
    /// </summary>
    static DungBeetleBallButtonController g_Instance = null;

    #region Private Variables

    [SerializeField]
    private DungBeetleBall m_DungBallPrefab;

    [SerializeField]
    private Image m_CooldownSprite;

    [SerializeField]
    private Image m_InactiveOverlay;

    [SerializeField]
    private Image m_CancelSprite;

    [SerializeField]
    private Text m_Label;

    private Button m_Button;

    /// <summary>
    /// Cooldown length in seconds, read from unit config on enable; m_CurrentTime counts down from
    /// it to zero after each launch.
    /// </summary>
    private float m_Cooldown;
    private float m_CurrentTime;
    /// <summary>
    /// Cleared after a launch or when stock runs out; Update sets it again once the cooldown has
    /// elapsed and stock is positive, including on the first frame after enabling.
    /// </summary>
    private bool isActivateable;
    /// <summary>
    /// Non-null from spawn until the ball launches or is cancelled; the click toggle and
    /// IsDungBeetleSelected both depend on this.
    /// </summary>
    private DungBeetleBall m_DungBallInstance;
    private int m_Amount;
    #endregion

    #region Unity Events
    void Awake()
    {
      g_Instance = this;
    }

    void OnEnable()
    {
      m_Cooldown = GameParams.unitDB.GetSpecialUnitData(UnitManager.SpecialUnityType.DungBeetleBall).cooldownTime;

      m_Button = GetComponent<Button>();

      UpdateAmount();

      // Removing before adding keeps a single subscription if OnEnable runs twice, since removing
      // an absent handler is a no-op.
      PersistenceManager.OnPremiumItemAmountChanged -= OnPremiumItemAmountChanged;
      PersistenceManager.OnPremiumItemAmountChanged += OnPremiumItemAmountChanged;
    }

    void OnDisable()
    {
      PersistenceManager.OnPremiumItemAmountChanged -= OnPremiumItemAmountChanged;
    }
      
    void Update()
    {
      // For example, a 10 s cooldown with 4 s left gives a fill of 0.4; the time may dip just
      // below zero on the last frame, after which the else branch takes over.
      if (m_CurrentTime > 0)
      {
        m_CurrentTime -= Time.deltaTime;
        m_CooldownSprite.fillAmount = m_CurrentTime / m_Cooldown;
      }
      else if (isActivateable == false)
      {
        // The button only becomes usable again while stock remains; otherwise the inactive overlay
        // set by DeactivateButton stays.
        if (m_Amount > 0)
        {
          SetButtonActivatable();
        }
      }
    }

    void OnDestroy()
    {

    }
    #endregion

    #region Event Handling

    public void OnButtonClicked()
    {
      try
      {
        // ScriptSequenceManager can veto the click before any state changes.
        if (ScriptSequenceManager.ValidateInteraction(InteractionType.DungBeetleButton, new InteractionData()) == false)
        {
          return;
        }

        // All three conditions must hold, so clicks during a cooldown with stock left do nothing.
        if (isActivateable && m_CurrentTime <= 0 && m_Amount > 0)
        {
          if (m_DungBallInstance == null)
          {
            m_DungBallInstance = Instantiate(m_DungBallPrefab);
            // Subscribing lets the launch spend stock; OnDungBallLaunched removes this handler
            // itself.
            m_DungBallInstance.OnDungBallLaunched += OnDungBallLaunched;
            m_CancelSprite.enabled = true;

            GetComponent<Animator>().SetTrigger("Activate");

          }
          else
          {
            // A second click cancels: the ball is destroyed without spending stock or starting a
            // cooldown.
            m_CancelSprite.enabled = false;
            Destroy(m_DungBallInstance.gameObject);
            m_DungBallInstance = null;

            GetComponent<Animator>().SetTrigger("Deactivate");
          }
        }
        else if (m_Amount == 0)
        {
          // Only exactly zero stock opens the shop on the dung ball tab; a negative amount does
          // neither.
          ShopMenu shopMenu = MenuManager.Instance().OpenMenu(MenuID.Shop) as ShopMenu;
          shopMenu.OpenTab(ShopMenu.DUNGBALL_TAB);
        }
      }
      catch (System.Exception e)
      {
        ExceptionHandler.HandleException(e);
      }
    }

    void OnDungBallLaunched()
    {
      try
      {
        m_DungBallInstance.OnDungBallLaunched -= OnDungBallLaunched;
        // The decremented amount is persisted next; if that raises OnPremiumItemAmountChanged,
        // UpdateAmount just re-reads the same value.
        --m_Amount;
        m_Label.text = m_Amount.ToString();

        PersistenceManager.SetPremiumItemAmount(PremiumItemType.DungBeetleBall, m_Amount);

        // Cleared so the next click spawns a fresh ball instead of being treated as a cancel.
        m_DungBallInstance = null;

        SetButtonWaiting();
      }
      catch (System.Exception e)
      {
        ExceptionHandler.HandleException(e);
      }
    }

    void OnPremiumItemAmountChanged(PremiumItemType in_ItemType, int in_NewAmount, int in_Delta)
    {
      try
      {
        if (in_ItemType == PremiumItemType.DungBeetleBall)
        {
          UpdateAmount();
        }
      }
      catch (System.Exception e)
      {
        ExceptionHandler.HandleException(e);
      }
    }
    #endregion

    #region Private Methods

    void UpdateAmount()
    {
      m_Amount = PersistenceManager.GetPremiumItemAmount(PremiumItemType.DungBeetleBall);
      m_Label.text = m_Amount.ToString();

      // Zero or negative stock shows the overlay and blocks activation; positive stock only hides
      // the overlay and leaves re-activation to Update.
      if (m_Amount <= 0)
      {
        DeactivateButton();
      }
      else
      {
        m_InactiveOverlay.enabled = false;
      }

    }

    void SetButtonWaiting()
    {
      m_CooldownSprite.fillAmount = 1;
      m_CooldownSprite.enabled = true;
      m_CancelSprite.enabled = false;

      // Starts the cooldown that Update counts down before calling SetButtonActivatable.
      m_CurrentTime = m_Cooldown;
      isActivateable = false;

      GetComponent<Animator>().SetTrigger("Deactivate");
    }


    void DeactivateButton()
    {
      m_InactiveOverlay.enabled = true;
      m_CancelSprite.enabled = false;

      isActivateable = false;
    }


    void SetButtonActivatable()
    {
      isActivateable = true;
      m_CooldownSprite.enabled = false;
      m_CancelSprite.enabled = false;
      m_Button.interactable = true;
      m_InactiveOverlay.enabled = false;
    }

    #endregion

    #region Public Methods

    public static bool IsDungBeetleSelected()
    {

      // True only while a ball is spawned and neither launched nor cancelled.
      return g_Instance != null && g_Instance.m_DungBallInstance != null;
    }
    #endregion

  }
}
