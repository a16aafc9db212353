using System;
using DorneBex.BaF.Game;
using DorneBex.BaF.Persistence;
using DorneBex.Utils;
/// <summary>
/// Honey dew persistence.
/// Script put on the game object honey dew
/// Tracks the honey dew amount sent by the Level class;
/// when the level is completed, the amount is stored and an event is sent
/// At the Start, the old honey dew amount will be added 
/// </summary>
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.Game
{
    public class HoneyDewPersistence : MonoBehaviour
    {
        public delegate void DelegateOnHoneyDewAdded(float m_Amount);
        public static event DelegateOnHoneyDewAdded OnHoneyDewAdded;

        private const string m_Specifier = "HONEYDEW";

        private float m_Amount = 0.0f;

        private void Start()
        {

            float honeyDew = GetAmount();
            Level.Instance().GetResources().AddResources(FieldResource.ResourceType.HoneyDew, honeyDew);
        }

        private void OnEnable()
        {
            Level.OnHoneyDewAdded -= OnResourceUpdated;
            Level.OnHoneyDewAdded += OnResourceUpdated;
            Level.OnLevelCompleted -= OnLevelCompleted;
            Level.OnLevelCompleted += OnLevelCompleted;

        }

        private void OnDisable()
        {
            Level.OnLevelCompleted -= OnLevelCompleted;
            Level.OnHoneyDewAdded -= OnResourceUpdated;
        }

        public void OnResourceUpdated(float in_NewAmount)
        {
            try
            {
                m_Amount = in_NewAmount;
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
            
        }

        public static void AddHoneyDew(float in_Amount)
        {
            PersistenceManager.AddHoneyDew((int)in_Amount);
        }

        public static void RemoveHoneyDew(float in_Amount)
        {
            PersistenceManager.AddHoneyDew((int)(-in_Amount));
        }

        public static void SetHoneyDew(float in_Amount)
        {
            PersistenceManager.SetHoneyDewAmount((int)in_Amount);
        }

        public static float GetAmount()
        {
            return PersistenceManager.GetHoneyDewAmount();
        }

        private void OnLevelCompleted()
        {
            try
            {
                SetHoneyDew(m_Amount);
                if (OnHoneyDewAdded != null)
                {
                    OnHoneyDewAdded(m_Amount);
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

    }
}
