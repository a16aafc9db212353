/*
 * Builds one instance of each supported tutorial event when the level starts, and initializes
 * those that have a controller assigned in the serialized m_Controller list. Triggered events come
 * back through OnEventTriggered, which detaches the event and hands its controller to
 * ScriptSequenceManager. Level 1 gets no tutorial events, and disabling the component calls
 * OnDisabled on each built event.
 */
using DorneBex.BaF.Game;
using UnityEngine;
using System.Collections.Generic;
using DorneBex.Utils;

namespace DorneBex.BaF.ScriptSequence{
	public class TutorialEventManager:MonoBehaviour{

		[SerializeField]
		EventController[] m_Controller = null;
		Dictionary<TutorialEvent.TutorialEventType, TutorialEvent> m_EventList;

		private void Start(){
			GenerateEventList();
			InitEvents();
		}

		void OnDisable(){
			UnregisterTutorialEvents();
		}
		void GenerateEventList(){
			// Events are constructed here even if no controller is configured for them;
			// FirstWaterBoost's constructor reads the current level, so a level instance must
			// exist.
			if (Level.Instance().levelFile.levelNumber == 1){
				return;
			}
			m_EventList = new Dictionary<TutorialEvent.TutorialEventType, TutorialEvent>();
			m_EventList.Add(TutorialEvent.TutorialEventType.FirstHeavyTower, new FirstHeavyTower());
			m_EventList.Add(TutorialEvent.TutorialEventType.FirstPollinate, new FirstPollinateEvent());
			m_EventList.Add(TutorialEvent.TutorialEventType.FirstWaterBoost, new FirstWaterBoost());
			m_EventList.Add(TutorialEvent.TutorialEventType.BeeInCave, new FirstBeeInCageTutorialEvent());
			m_EventList.Add(TutorialEvent.TutorialEventType.FirstNectarEmpty, new FirstNectarEmpty());
			m_EventList.Add(TutorialEvent.TutorialEventType.FirstNectarShort, new FirstNectarShort());
			m_EventList.Add(TutorialEvent.TutorialEventType.FirstDungBallReceived, new FirstDungBallReceived());
			m_EventList.Add(TutorialEvent.TutorialEventType.FirstNinjaWaspReceived, new FirstNinjaWaspReceived());
			m_EventList.Add(TutorialEvent.TutorialEventType.MountTowerHint, new NoMountedTowersLevel03());
		}

		void InitEvents(){
			if (Level.Instance().levelFile.levelNumber == 1){
				return;
			}
			for (int i = 0; i < m_Controller.Length; i++){
				TutorialEvent t_Event = null;
				// Entries whose type has no instance in the list, such as CollectHoneyDew or
				// BugTest, are skipped.
				m_EventList.TryGetValue(m_Controller[i].type, out t_Event);
				if (t_Event == null){
					continue;
				}
				t_Event.Init(this, m_Controller[i].controller, m_Controller[i].type);
			}
		}

		public void RegisterEvent(TutorialEvent in_Event){
			in_Event.OnEventTriggered -= OnEventTriggered;
			in_Event.OnEventTriggered += OnEventTriggered;
		}

		void UnregisterTutorialEvents(){
			if (Level.Instance() != null && Level.Instance().levelFile.levelNumber == 1){
				return;
			}


			// Null if Start never built the list, for instance on level 1.
			if (m_EventList != null){
				foreach (TutorialEvent tutorialEvent in m_EventList.Values){
					if (tutorialEvent != null){
						tutorialEvent.OnDisabled();
					}
				}
			}
		}

		void OnEventTriggered(RuntimeAnimatorController in_Controller, TutorialEvent in_Event){
			try{
				// Detaching here means each Init leads to at most one controller hand-off per
				// event.
				in_Event.OnEventTriggered -= OnEventTriggered;
				ScriptSequenceManager.SetTutorialEventControllerActive(in_Controller, in_Event);
			}
			catch (System.Exception ex){
				ExceptionHandler.HandleException	(ex);
			}
		}

		[System.Serializable]
		public struct EventController{
			public TutorialEvent.TutorialEventType type;
			public RuntimeAnimatorController controller;
		}
	}

}
