/*
 * Keeps a stack of ScriptSequence instances, each playing one animator controller. Only the top
 * sequence runs: pushing pauses the previous top, and finishing pops the top and resumes the one
 * beneath. Level, victory, failure and tutorial controllers all arrive here. Tutorial controllers
 * that come in while the top cannot be interrupted wait in a queue until it raises OnInteruptable.
 * Static methods reach the instance through g_Instance, and input is refused for a frame-counted
 * window after each sequence finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace DorneBex.BaF.ScriptSequence{

	public class ScriptSequenceManager:MonoBehaviour{
		public delegate void DelegateOnScriptManagerDisabled(Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
		public static event DelegateOnScriptManagerDisabled OnScriptManagerDisabled;
		static ScriptSequenceManager g_Instance = null;
		static RuntimeAnimatorController g_LevelController = null;
		Stack<ScriptSequence> m_SequenceStack = new Stack<ScriptSequence>();
		Queue<RuntimeAnimatorController> m_WaitingController = new Queue<RuntimeAnimatorController>();
		[SerializeField]
		RuntimeAnimatorController m_ScriptSequence = null;
		[SerializeField]
		RuntimeAnimatorController m_VictorySequence = null;
		[SerializeField]
		RuntimeAnimatorController m_FailedSequence = null;
		[SerializeField]
		ScriptSequence m_ScriptSequencePrefab = null;
		bool m_IsInputBlocked = false;
		/// <summary>
		/// Number of end-of-frame waits during which input stays blocked after a sequence finishes;
		/// at 50 this is 50 rendered frames, so the time in seconds depends on the frame rate.
		/// </summary>
		int m_BlockFrameCount = 50;

		private void Start(){
			g_Instance = this;
		}
	
		void OnDisable(){
			if (OnScriptManagerDisabled != null){
				OnScriptManagerDisabled(null, new AnimatorStateInfo(), 0);
			}
		}

		public static void LevelFailed(){
			g_Instance.PushScriptSequence(g_Instance.m_FailedSequence);

		}
		public static void LevelCompleted(){
			g_Instance.PushScriptSequence(g_Instance.m_VictorySequence);
		}

		public static void LevelContinued(){
			ControllerFinished();
		}

		public static void _PushScriptSequence(RuntimeAnimatorController in_AnimationController){
			g_Instance.PushScriptSequence(in_AnimationController);
		}

		public static void SetLevelScriptSequence_(RuntimeAnimatorController in_Sequence){
			g_LevelController = in_Sequence;
			if (g_Instance == null){
				g_Instance = FindObjectOfType<ScriptSequenceManager>();
			}
			g_Instance.PushScriptSequence(in_Sequence);
		}
		public static void ControllerFinished(){
			g_Instance.Block();
			// The stack must be non-empty here; the popped sequence's GameObject is destroyed
			// rather than reused.
			ScriptSequence t_Sequence = g_Instance.m_SequenceStack.Pop();
			Destroy(t_Sequence.gameObject);
			if (g_Instance.m_SequenceStack.Count == 0){
				return;
			}
			g_Instance.m_SequenceStack.Peek().SetPause(false);
		}


		void Block(){
			m_IsInputBlocked = true;
			StartCoroutine(BlockInput());
		}
		IEnumerator BlockInput(){
			for (int i = 0; i < m_BlockFrameCount; i++){
				yield return new WaitForEndOfFrame();
			}
			m_IsInputBlocked = false;
		}

		public static void SetTutorialEventControllerActive(RuntimeAnimatorController in_Controller, TutorialEvent in_Event){
			//check animation state is already interuptable
			if (g_Instance.m_SequenceStack.Peek().IsCurrentlyInteruptable()){
				g_Instance.PushScriptSequence(in_Controller);
				if (in_Event != null){
					in_Event.EventTriggered();
				}
				return;
			}
			// Otherwise only waiting events are queued: the handler is attached to the current top
			// once, and the event is persisted before its controller plays. A null event, or one
			// with waiting disabled, leaves the controller unplayed.
			if (in_Event != null && in_Event.waitForInteruptable){
				g_Instance.m_SequenceStack.Peek().OnInteruptable -= g_Instance.OnInteruptable;
				g_Instance.m_SequenceStack.Peek().OnInteruptable += g_Instance.OnInteruptable;
				g_Instance.m_WaitingController.Enqueue(in_Controller);
				in_Event.EventTriggered();
			}
		}

		void PushScriptSequence(RuntimeAnimatorController in_AnimationController){
			if (in_AnimationController == null){
				return;
			}
			// Each controller gets a fresh prefab instance, named after the controller and
			// parented under the manager; a null controller, such as an unset victory or failure
			// sequence, pushes nothing.
			ScriptSequence t_Sequence = Instantiate(m_ScriptSequencePrefab);
			t_Sequence.SetScriptSequence(in_AnimationController);
			t_Sequence.transform.parent = transform;
			t_Sequence.gameObject.name = in_AnimationController.name;;
			if (m_SequenceStack.Count != 0){
				m_SequenceStack.Peek().SetPause(true);
			}
			m_SequenceStack.Push(t_Sequence);
		}

		public static bool ValidateInteraction(InteractionType in_Type, InteractionData in_Data){
			if (g_Instance == null){
				return true;
			}
			// With a manager present, interaction is refused before the level starts, while no
			// sequence is running, or during the post-sequence block; otherwise the top sequence
			// decides.
			if (!Game.Level.Instance().isLevelStarted || g_Instance.m_SequenceStack.Count == 0){
				return false;
			}

			if (g_Instance.m_IsInputBlocked){
				return false;
			}
			if (g_Instance.m_SequenceStack.Count == 0){
				return true;
			}
			return g_Instance.m_SequenceStack.Peek().ValidateInteraction(in_Type, in_Data);
		}



		/// <summary>
		/// Unlike ValidateInteraction, this allows everything when the stack is empty and ignores
		/// whether the level has started.
		/// </summary>
		public static bool IsInteractionPossible(InteractionType in_Type, InteractionData in_Data){
			if (g_Instance == null){
				return true;
			}
			if (g_Instance.m_IsInputBlocked){
				return false;
			}
			if (g_Instance.m_SequenceStack.Count == 0){
				return true;
			}
			return g_Instance.m_SequenceStack.Peek().IsInteractionPossible(in_Type, in_Data);
		}
		public static void SkipDialog(){
			if (g_Instance == null){
				return;
			}
			if (g_Instance.m_SequenceStack.Count == 0){
				return;
			}
			g_Instance.m_SequenceStack.Peek().SkipDialog();
		}

		public static bool IsInteractionPossible(InteractionType in_Type){
			if (g_Instance == null){
				return true;
			}
			if (g_Instance.m_IsInputBlocked){
				return false;
			}
			if (g_Instance.m_SequenceStack.Count == 0){
				return true;
			}
			return g_Instance.m_SequenceStack.Peek().IsInteractionPossible(in_Type);
		}

		public static void SetActiveStateBehaviour(BaseState in_State){
			g_Instance.m_SequenceStack.Peek().SetActiveStateBehaviour(in_State);
		}

		void OnInteruptable(){
			// Detached first so that one interruptable moment drains the queue only once. Each
			// queued controller is retried with a null event, so it is pushed only if the top is
			// interruptable at that moment, and after one push the new top is the one tested.
			m_SequenceStack.Peek().OnInteruptable -= OnInteruptable;
			while (m_WaitingController.Count > 0){
				SetTutorialEventControllerActive( m_WaitingController.Dequeue(), null);
			}
		}
	}
}
