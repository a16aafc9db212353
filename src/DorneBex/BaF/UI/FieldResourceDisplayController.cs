/*
 * Displays one field resource type, chosen in the inspector, through the base
 * ResourceDisplayController. Start seeds it with the level's current amount and capacity, and
 * afterwards the level's resource update event supplies new target values, of which only the
 * matching type is used.
 */
namespace DorneBex.BaF.UI
{
  #region Using Statements
  using UnityEngine;
  using UnityEngine.UI;

  using Config;
  using DorneBex.Utils;
  using DorneBex.BaF.Game;
  #endregion

  public class FieldResourceDisplayController : ResourceDisplayController
  {
    #region Inspector Variables
    [SerializeField]
    protected FieldResource.ResourceType m_ResourceType;
    #endregion

    #region Unity Events

    void Start()
    {
      // Float amounts are truncated to int, so 12.9 shows as 12.
      int newAmount = (int)Level.Instance().GetResources().GetAvailableResources(m_ResourceType);
      int maxCapacity = (int)Level.Instance().GetResources().GetResourceCapacity(m_ResourceType);
      Initialise(newAmount, maxCapacity);
    }

    void OnEnable()
    {
      Level.OnResourcesUpdated -= OnResourcesUpdated;
      Level.OnResourcesUpdated += OnResourcesUpdated;
    }

    void OnDisable()
    {
      Level.OnResourcesUpdated -= OnResourcesUpdated;
    }
    #endregion

    #region Event Handling
    void OnResourcesUpdated(FieldResource.ResourceType in_ResourceType, float in_NewAmount)
    {
      try
      {
        if (in_ResourceType == m_ResourceType)
        {
          // Same truncation; updates for other resource types are ignored.
          SetTargetValue((int)in_NewAmount);
        }
      }
      catch (System.Exception e)
      {
        ExceptionHandler.HandleException(e);
      }
    }
    #endregion

    #region Private Methods

    #endregion

    #region Public Methods

    #endregion


  }
}
