/*
 * Plays a show or hide animation whenever the game loop toggles fast forward. It subscribes to
 * GameLoop.OnFastForwardEnabled while enabled and maps each toggle to an Animator trigger.
 */
namespace DorneBex.BaF.UI
{

  #region Using Statements
  using UnityEngine;

  using DorneBex.BaF.Game;
  #endregion

  public class FastForwardEffectController : MonoBehaviour
  {
    Animator m_Animator;

    #region Unity Events
    void OnEnable()
    {
      GameLoop.OnFastForwardEnabled -= HandleFastForwardEnabled;
      GameLoop.OnFastForwardEnabled += HandleFastForwardEnabled;

      m_Animator = GetComponent<Animator>();
    }

    void OnDisable()
    {
      GameLoop.OnFastForwardEnabled -= HandleFastForwardEnabled;

    }

    void Update()
    {
    }
    #endregion

    #region Event Handling
    private void HandleFastForwardEnabled(bool in_Enabled)
    {
      // Clearing both triggers first stops a trigger still pending from a quick earlier toggle
      // firing after the new one.
      m_Animator.ResetTrigger("Show");
      m_Animator.ResetTrigger("Hide");
      m_Animator.SetTrigger(in_Enabled ? "Show" : "Hide");
    }
    #endregion

    #region Private Methods
    #endregion

    #region Public Methods
    #endregion

  }
}
