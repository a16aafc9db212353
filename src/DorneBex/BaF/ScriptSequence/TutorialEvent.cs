/*
 * Base for tutorial triggers. Init skips events already persisted as triggered unless the subclass
 * allows repeats; otherwise it subscribes the manager and calls the subclass's Register. A
 * subclass calls StartController from its game-event handler, which unregisters it and raises
 * OnEventTriggered with its controller. Persistence is written through EventTriggered, either by
 * the sequence manager or when EventHandled broadcasts this event's type.
 */
using UnityEngine;
using DorneBex.BaF.Game;
using DorneBex.BaF.Units;
using DorneBex.Utils;
using DorneBex.BaF.Persistence;

namespace DorneBex.BaF.ScriptSequence{
	public abstract class TutorialEvent{

		public enum TutorialEventType{
			CollectHoneyDew,
			BeeInCave,
			FirstHeavyTower,
			FirstPollinate,
			DesertLevelWaterTutorial,
			FirstWaterBoost,
			FirstNectarShort,
			FirstNectarEmpty,
			BugTest,
			FirstDungBallReceived,
			FirstNinjaWaspReceived,
			MountTowerHint,
		}
		[SerializeField]
		protected TutorialEventType m_TutorialEventID;
		[SerializeField]
		protected RuntimeAnimatorController m_Controller;
		protected bool m_WasTriggeredInLevel = false;
		/// <summary>
		/// When true, ScriptSequenceManager queues this event's controller until the running
		/// sequence is interruptable, and StartController ignores repeat calls within the level.
		/// </summary>
		protected bool m_WaitForInteruptable = true;
		protected bool m_TriggerOnlyOnce = true;

		public TutorialEventType type{
			get{return m_TutorialEventID;}
		}
		public bool waitForInteruptable{
			get{return m_WaitForInteruptable;}
		}

		private delegate void DelegateOnEventHandled(TutorialEventType in_Type);

		public delegate void DelegateOnEventTriggered(RuntimeAnimatorController in_Controller, TutorialEvent in_Event);
		public event DelegateOnEventTriggered OnEventTriggered;
		/// <summary>
		/// Static, so one EventHandled call reaches every registered instance, and each instance
		/// filters by its own type.
		/// </summary>
		private static event DelegateOnEventHandled OnEventHandled;

		protected TutorialEvent() : base(){
			
		}

		protected abstract void Register();
		protected abstract void Unregister();


		private bool WasTriggered(){
			return PersistenceManager.WasTutorialEventTriggered(m_TutorialEventID);
		}

		public void Init(TutorialEventManager in_Manager, RuntimeAnimatorController in_Controller, TutorialEventType in_Type){
			m_TutorialEventID = in_Type;
			if (WasTriggered() && m_TriggerOnlyOnce){
				return;
			}
			in_Manager.RegisterEvent(this);
			OnEventHandled += OnEventHandledEvent;
			m_Controller = in_Controller;
			Register();
		}

		public static void EventHandled(TutorialEventType in_Type){
			if (OnEventHandled != null){
				OnEventHandled(in_Type);
			}
		}

		protected void StartController(){
			// Only waiting events are guarded by the per-level flag; others can pass again if
			// their subclass re-registers.
			if (m_WasTriggeredInLevel && m_WaitForInteruptable){
				return;
			}
			m_WasTriggeredInLevel = true;
			Unregister();
			OnEventTriggered(m_Controller, this);
		}

		public void EventTriggered(){
			PersistenceManager.SetTutorialEventTriggered(m_TutorialEventID, true);
		}
		
		public void OnDisabled(){
			Unregister();
			// Clears the static event for all instances, not just this one.
			OnEventHandled = null;
			OnEventTriggered = null;
		}
		void OnEventHandledEvent(TutorialEventType in_Type){
			try{
				if (in_Type != m_TutorialEventID)
				{
					return;
				}
				OnEventHandled -= OnEventHandledEvent;
				EventTriggered();
			}
			catch (System.Exception ex){
				ExceptionHandler.HandleException	(ex);
			}
		}

	}
}
