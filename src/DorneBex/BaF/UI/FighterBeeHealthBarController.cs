/*
 * Shows a health bar for a unit, hidden until its health first falls below maximum, on the same
 * scheme as the enemy bar but without armor or marking. Initialise subscribes to health changes
 * only for non-friendly units. The handler sets a 0 to 1 target, and LateUpdate while visible
 * snaps the main image to it, eases the delta image toward it and repositions the bar.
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

  public class FighterBeeHealthBarController : HealthBarController
  {
    #region Inspector Variables
    /// <summary>
    /// Lerp rate per second used by UpdateBar.
    /// </summary>
    [SerializeField]
    private float m_UpdateSpeed = 10;
    [SerializeField]
    private Image m_HealthBarImage;
    [SerializeField]
    private Image m_HealthBarImageDelta;
    [SerializeField]
    private RectTransform m_HealthBarRoot;


    /// <summary>
    /// Health over max health, set by OnHealthPointsChanged.
    /// </summary>
    float m_TargetValue = 1;

    [SerializeField]
    Color m_FullColor = Color.green;

    [SerializeField]
    Color m_HalfColor = Color.yellow;

    [SerializeField]
    Color m_EmptyColor = Color.red;
    #endregion

    #region Private Variables
    float m_MaxWidth = 1;
    float m_MaxHeight = 1;
    float m_CurrentValue = 1;
    /// <summary>
    /// Changed only by SetVisible; once true it stays true until the next enable.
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
      
      // Each enable resets the bar to full and hidden.
      m_CurrentValue = 1.0f;
      m_TargetValue = 1.0f;

      m_HealthBarImage.fillAmount = 1;
      m_HealthBarImage.color = GetColor(1);

      SetVisible(false);
    }

    void LateUpdate()
    {
      if (m_Visible)
      {
        UpdateHealthBar();
      }

      if (m_Visible)
      {
        UpdatePosition();
      }

    }

    void OnDisable()
    {
      // Unsubscribes even for friendly units, which is harmless because removing an absent handler
      // does nothing.
      if (m_TargetUnit != null)
      {
        UnitData unitData = m_TargetUnit.unitData;
        unitData.OnHealthPointsChanged -= OnHealthPointsChanged;
      }
    }
    #endregion

    #region Private Methods
    private void UpdateHealthBar()
    {
      UpdateBar(m_HealthBarImage, m_HealthBarImageDelta, m_TargetValue, ref m_CurrentValue);
    }

    void UpdateBar(Image in_ImageAbsolute, Image in_ImageDelta, float in_TargetValue, ref float in_CurrentValue)
    {
      // Runs only while the value is still moving; for example, going from 1.0 toward 0.5 at speed
      // 10 with delta 0.02 gives 0.9, then 0.82, until the gap falls below 0.05 and snaps.
      if (in_TargetValue != in_CurrentValue)
      {
        in_CurrentValue = Mathf.Lerp(in_CurrentValue, in_TargetValue, m_UpdateSpeed * Time.deltaTime);

        if (Mathf.Abs(in_TargetValue - in_CurrentValue) < 0.05f)
        {
          in_CurrentValue = in_TargetValue;
        }

        UpdateBarSprite(in_ImageAbsolute, in_TargetValue);
        UpdateBarSprite(in_ImageDelta, in_CurrentValue);
      }
    }

    #endregion

    #region Public Methods
    public override void Initialise(Unit in_Unit)
    {
      base.Initialise(in_Unit);

      // Friendly units never subscribe, so their bar stays hidden.
      if (m_TargetUnit.unitData.isFriendly == false)
      {
        in_Unit.unitData.OnHealthPointsChanged -= OnHealthPointsChanged;
        in_Unit.unitData.OnHealthPointsChanged += OnHealthPointsChanged;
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
      // Clamping keeps the fill within 0 to 1.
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

      // Same ramp as the enemy bar: 1 gives the full color, 0.5 the half color, 0 the empty color,
      // and values outside 0 to 1 give black.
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
    }

    #endregion

    #region Event Handling
    public void OnHealthPointsChanged(float in_NewValue)
    {
      try
      {
        // For example, 45 of 60 health points gives 0.75.
        m_TargetValue = in_NewValue / m_TargetUnit.unitData.maxHealthPoints;
        bool isFullHealth = in_NewValue == m_TargetUnit.unitData.maxHealthPoints;

        // The first drop below full reveals the bar.
        if (m_TargetValue < 1f && m_Visible == false)
        {
          SetVisible(true);
        }
        // Stops a playing heal particle, if one is set, at full health while shown or at zero
        // health.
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

    #endregion


  }
}
