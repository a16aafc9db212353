/*
 * Shows a health bar and an optional armor bar above an enemy unit, hidden until the unit first
 * loses health or armor. Initialise subscribes non-friendly units' data events; the handlers turn
 * raw points into a 0 to 1 target fraction. Each LateUpdate while visible jumps the main image to
 * that target, eases a delta image toward it, and repositions the bar. Both bars get a marked
 * overlay while the unit's damage factor exceeds 1, and OnDisable removes the event subscriptions.
 */
namespace DorneBex.BaF.UI
{

  #region Using Statemens
  using UnityEngine;
  using UnityEngine.UI;
  using DorneBex.BaF.Units;
  using DorneBex.Utils;
  using DorneBex.BaF.Config;
  #endregion

  public class EnemyHealthBarController : HealthBarController
  {
    #region Inspector Variables
    /// <summary>
    /// Lerp rate per second in UpdateBar; at 10 and 60 fps each frame closes about a sixth of the
    /// remaining gap.
    /// </summary>
    [SerializeField]
    private float m_UpdateSpeed = 10;
    [SerializeField]
    private Image m_HealthBarImage;
    [SerializeField]
    private Image m_HealthBarImageDelta;
    [SerializeField]
    private Image m_HealthBarMarked;
    [SerializeField]
    private Image m_ArmorBarImage;
    [SerializeField]
    private Image m_ArmorBarImageDelta;
    [SerializeField]
    private Image m_ArmorMarked;


    [SerializeField]
    private RectTransform m_HealthBarRoot;
    [SerializeField]
    private RectTransform m_ArmorBarRoot;

    /// <summary>
    /// Fractions of max health and max armor written by the event handlers; the m_Current values
    /// trail them.
    /// </summary>
    float m_TargetValue = 1;
    float m_ArmorTargetValue = 1;

    [SerializeField]
    Color m_FullColor = Color.green;

    [SerializeField]
    Color m_HalfColor = Color.yellow;

    [SerializeField]
    Color m_EmptyColor = Color.red;

    private bool m_HasArmor;
    #endregion

    #region Private Variables
    float m_MaxWidth = 1;
    float m_MaxHeight = 1;
    float m_CurrentValue = 1;
    float m_CurrentArmorValue = 1;
    /// <summary>
    /// Gates all per-frame work and is changed only through SetVisible.
    /// </summary>
    bool m_Visible = false;

    // Healing Particle
    ParticleSystem m_HealParticleInstance;
    #endregion

    #region Unity Events

    void OnEnable()
    {
      m_MaxWidth = GetComponent<RectTransform>().rect.width;
      m_MaxHeight = GetComponent<RectTransform>().rect.height;

      // Each enable resets both bars to full and hidden, so a bar never starts mid-animation.
      m_CurrentValue = 1.0f;
      m_CurrentArmorValue = 1.0f;
      m_ArmorTargetValue = 1.0f;
      m_TargetValue = 1.0f;

      m_HealthBarImage.fillAmount = 1;
      m_HealthBarImage.enabled = true;
      m_HealthBarImage.color = GetColor(1);
      m_HealthBarImageDelta.fillAmount = 1;
      m_ArmorBarImage.fillAmount = 1;
      m_ArmorBarImageDelta.fillAmount = 1;

      SetVisible(false);
    }

    void LateUpdate()
    {
      if (m_Visible)
      {
        UpdateHealthBar();
        UpdateArmorBar();
      }

      if (m_Visible)
      {
        UpdatePosition();
      }

      // A damage factor above 1 marks the unit; the armor mark is shown only while the armor root
      // is active, that is, when the unit had armor at the moment the bar appeared.
      if (m_Visible && ((EnemyUnitData)m_TargetUnit.unitData).damageFactor > 1)
      {
        m_HealthBarMarked.enabled = true;
        if (m_ArmorBarRoot.gameObject.activeSelf)
        {
          m_ArmorMarked.enabled = true;
        }
      }
      else
      {
        m_HealthBarMarked.enabled = false;
        m_ArmorMarked.enabled = false;
      }
    }

    void OnDisable()
    {
      // With no target no subscriptions exist; the cast matches the enemy data that Initialise
      // subscribed to.
      if (m_TargetUnit != null)
      {
        EnemyUnitData unitData = (EnemyUnitData)m_TargetUnit.unitData;
        unitData.OnHealthPointsChanged -= OnHealthPointsChanged;
        unitData.OnArmorChanged -= OnArmorPointsChanged;
        unitData.OnUnitHealed -= OnUnitHealed;
        unitData.OnFullHealed -= OnFullHealed;
      }
    }
    #endregion

    #region Private Methods
    private void UpdateHealthBar()
    {
      UpdateBar(m_HealthBarImage, m_HealthBarImageDelta, m_TargetValue, ref m_CurrentValue);
    }

    private void UpdateArmorBar()
    {
      UpdateBar(m_ArmorBarImage, m_ArmorBarImageDelta, m_ArmorTargetValue, ref m_CurrentArmorValue);
    }

    void UpdateBar(Image in_ImageAbsolute, Image in_ImageDelta, float in_TargetValue, ref float in_CurrentValue)
    {
      // Exact comparison works because the snap below sets current equal to target, which then
      // stops further updates.
      if (in_TargetValue != in_CurrentValue)
      {
        // For example, current 1.0, target 0.6, speed 10 and delta 0.016 give t 0.16 and a new
        // value of 0.936; this repeats until the gap drops below 0.05 and snaps.
        in_CurrentValue = Mathf.Lerp(in_CurrentValue, in_TargetValue, m_UpdateSpeed * Time.deltaTime);

        if (Mathf.Abs(in_TargetValue - in_CurrentValue) < 0.05f)
        {
          in_CurrentValue = in_TargetValue;
        }

        // The main image shows the target at once while the delta image trails it, so the gap
        // between them shows recent damage; neither is recolored here.
        UpdateBarSprite(in_ImageAbsolute, in_TargetValue);
        UpdateBarSprite(in_ImageDelta, in_CurrentValue);
      }
    }
   
    #endregion

    #region Public Methods
    public override void Initialise(Unit in_Unit)
    {
      base.Initialise(in_Unit);

      // Friendly units get no subscriptions, so their bar stays hidden; the enemy casts assume
      // non-friendly units carry EnemyUnitData.
      if (m_TargetUnit.unitData.isFriendly == false)
      {
        // Remove then add keeps one subscription per handler if Initialise runs twice for the same
        // unit.
        in_Unit.unitData.OnHealthPointsChanged -= OnHealthPointsChanged;
        in_Unit.unitData.OnHealthPointsChanged += OnHealthPointsChanged;

        ((EnemyUnitData)in_Unit.unitData).OnArmorChanged -= OnArmorPointsChanged;
        ((EnemyUnitData)in_Unit.unitData).OnArmorChanged += OnArmorPointsChanged;

        ((EnemyUnitData)in_Unit.unitData).OnUnitHealed -= OnUnitHealed;
        ((EnemyUnitData)in_Unit.unitData).OnUnitHealed += OnUnitHealed;

        ((EnemyUnitData)in_Unit.unitData).OnFullHealed -= OnFullHealed;
        ((EnemyUnitData)in_Unit.unitData).OnFullHealed += OnFullHealed;

        m_ArmorMarked.enabled = false;
        m_HealthBarMarked.enabled = false;
      }
    }

    public void ShowHealingIcon(bool in_Value)
    {
    }

    void UpdateBarSprite(Image in_Bar, float in_Value)
    {
      UpdateBarSprite(in_Bar, in_Value, false);
    }

    void UpdateBarSprite(Image in_Bar, float in_Value, bool in_Colored)
    {
      // Clamping keeps the fill within 0 to 1 when points exceed the maximum or go negative.
      in_Value = Mathf.Clamp(in_Value, 0.0f, 1.0f);

      in_Bar.fillAmount = in_Value;

      if (in_Colored)
      {
        Color newColor = GetColor(in_Value);
        newColor.a = m_HealthBarImage.color.a;
        in_Bar.color = newColor;
      }
    }


    Color GetColor(float in_Value)
    {

      // Piecewise ramp: 0.75 lies halfway between the half and full colors, 0.25 halfway between
      // empty and half, and anything outside 0 to 1 returns black.
      if (in_Value <= 1.0f && in_Value > 0.5f)
      {
        return Color.Lerp(m_HalfColor, m_FullColor, (in_Value - 0.5f) / 0.5f);
      }
      else if (in_Value <= 0.5f && in_Value >= 0.0f)
      {
        return Color.Lerp(m_EmptyColor, m_HalfColor, in_Value / 0.5f);
      }

      return Color.black;
    }

    void SetVisible(bool in_Value)
    {
      m_Visible = in_Value;

      m_HealthBarRoot.gameObject.SetActive(in_Value);
      // The armor bar appears only if the unit has armor at this moment; handlers call SetVisible
      // only while hidden, so this choice then holds until the next enable.
      m_ArmorBarRoot.gameObject.SetActive(in_Value && ((EnemyUnitData)m_TargetUnit.unitData).armor > 0);
    }
    
    #endregion

    #region Event Handling
    public void OnHealthPointsChanged(float in_NewValue)
    {
      try
      {
        // For example, 30 of 120 health points gives a target of 0.25.
        m_TargetValue = in_NewValue / m_TargetUnit.unitData.maxHealthPoints;
        bool isFullHealth = in_NewValue == m_TargetUnit.unitData.maxHealthPoints;
        if (!isFullHealth)
        {
          // Brings back the main image that OnFullHealed hid.
          m_HealthBarImage.enabled = true;
        }

        // The first drop below full reveals the bar; these handlers never hide it again.
        if (m_TargetValue < 1f && m_Visible == false)
        {
          SetVisible(true);
        }
        // Stops a playing heal particle, if one exists, once the unit is back to full while shown
        // or has no health left.
        if ((isFullHealth && m_Visible) || m_TargetValue <= 0)
        {
          if (m_HealParticleInstance != null && m_HealParticleInstance.isPlaying)
          {
            m_HealParticleInstance.Stop();
          }
        }
      }
      catch (System.Exception e)
      {
        ExceptionHandler.HandleException(e);
      }
    }

    public void OnArmorPointsChanged(float in_NewValue)
    {
      try
      {
        // Armor fraction of maxArmor, which can also reveal the bar.
        m_ArmorTargetValue = in_NewValue / ((EnemyUnitData)m_TargetUnit.unitData).maxArmor;

        if (m_ArmorTargetValue < 1f && m_Visible == false)
        {
          SetVisible(true);
        }
        if (m_ArmorTargetValue >= 1f && m_Visible)
        {
        }
        else if (m_ArmorTargetValue <= 0)
        {
          m_ArmorMarked.enabled = false; //armor might be upgraded and don't need to be marked anymore
        }
      }
      catch (System.Exception e)
      {
        ExceptionHandler.HandleException(e);
      }
    }

    public void OnUnitHealed(UnitData in_UnitData)
    {
      try
      {
      }
      catch (System.Exception e)
      {
        ExceptionHandler.HandleException(e);
      }
    }

    public void OnFullHealed()
    {
      try
      {
        // A full heal hides the main image, leaving only the delta image visible.
        m_HealthBarImage.enabled = false;
      }
      catch (System.Exception e)
      {
        ExceptionHandler.HandleException(e);
      }
    }

    #endregion


  }
}
