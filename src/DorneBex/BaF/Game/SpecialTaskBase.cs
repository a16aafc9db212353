using UnityEngine;
using System.Collections.Generic;
using DorneBex.BaF.UnityServices;

namespace DorneBex.BaF.Game
{
	// Base Class For All Special Task Implementations - Each scene will need a special task to complete the level, therefore this is used to easily access all necessary data
	public abstract class SpecialTaskBase : MonoBehaviour
	{
		private bool m_EventFired;
		private bool m_TaskCompleted;

		public event DelegateSpecialTaskCompleted OnSpecialTaskCompleted;

		protected abstract bool CustomCheckLogic ();

        public bool CheckTaskCompleted()
        {
            m_TaskCompleted = CustomCheckLogic();
			if (m_TaskCompleted && !m_EventFired) 
			{
				if (OnSpecialTaskCompleted != null) 
				{
					OnSpecialTaskCompleted ();
				}
				Debug.Log ("Special Task Completed!");
				m_EventFired = true;

				// Unity Analytics - Level Progress
				// Notify UnityAnalytics that the special task has been completed
				string eventType = UnityAnalyticsIntegration.EVENT_SPECIAL_TASK_COMPLETED;
				Dictionary<string, object> eventParameters = new Dictionary<string, object>();
				eventParameters.Add(UnityAnalyticsIntegration.PARAMETER_LEVEL_ID, Level.Instance().CurrentLevelFile.levelNumber);
				UnityAnalyticsIntegration.CustomEvent(eventType, eventParameters);
			}

			return m_TaskCompleted;
        }

		public delegate void DelegateSpecialTaskCompleted();
    }
}
