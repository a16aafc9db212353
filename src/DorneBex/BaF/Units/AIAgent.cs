/*
 * Gives other code access to the unit's AI and movement controllers through the IAIAgent
 * interface. The controllers are found on this object or its children.
 */
using UnityEngine;

namespace DorneBex.BaF.Units
{
    public class AIAgent : MonoBehaviour, IAIAgent
    {
        private IUnitAIController m_AIController;
        private IUnitMovementController m_MovementController;

        public AIAgent()
        {
        }
        
        

        // Use this for initialization
        void Start()
        {
            // Both lookups run once in Start, so the getters return null before Start and don't
            // see children added later.
            m_AIController  = GetComponentInChildren<UnitAIController>();
            m_MovementController = GetComponentInChildren<UnitMovementController>();
        }

        // Update is called once per frame
        void Update()
        {
            
        }

        public IUnitMovementController GetMovementController()
        {
            return m_MovementController;
        }
        
        public IUnitAIController GetAIController()
        {
            return m_AIController;
        }
    }
}
