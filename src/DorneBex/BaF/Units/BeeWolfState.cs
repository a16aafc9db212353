/*
 * Drives the bee wolf enemy's cloak cycle. It alternates cloaked and decloaked phases on timers
 * read from the unit database, sets the animator's Cloaked flag, and keeps a dig effect on the
 * ground beneath the unit. Animation events, not the timer, decide when the unit data reports
 * being cloaked and when dig particles emit. A forceDecloak flag in the enemy data pauses the
 * timer and holds the unit decloaked.
 */
using UnityEngine;
using DorneBex.BaF.Units.Steering;
using DorneBex.BaF.Config;
using DorneBex.BaF.SFX;

namespace DorneBex.BaF.Units{
	public class BeeWolfState : AttackerState {

		enum CloakState{
			Cloaked = 0,
			Decloaked
		}

		[SerializeField]
		float m_CloakAltitude = -1;
		[SerializeField]
		float m_DecloakAltitude = 0;

		Transform m_DigEffect;
		float m_Timer = 0;
		float m_DecloakDuration;
		float m_CloakDuration;
		CloakState m_State = CloakState.Cloaked;
		MaintainAltitude m_MaintainAltitudeBehavior;
		EnemyUnitData m_EnemyUnitData;
		ParticleSystem m_DigParticleSystem;

		void OnEnable(){
			// Remove-then-add keeps a single handler if the component is enabled repeatedly;
			// m_AIController must already be set when this runs.
			AnimationEventReceiver t_Receiver = m_AIController.animator.GetComponent<AnimationEventReceiver>();
			t_Receiver.OnAnimationEventReceived -= HandleAnimationEventReceived;
			t_Receiver.OnAnimationEventReceived += HandleAnimationEventReceived;
		}

		void OnDisable(){
			AnimationEventReceiver t_Receiver = m_AIController.animator.GetComponent<AnimationEventReceiver>();
			t_Receiver.OnAnimationEventReceived -= HandleAnimationEventReceived;
		}
		public override void OnEnter(){
			base.OnEnter();
			EnemyUnitAttributeContainer t_Container = GameParams.unitDB.GetEnemyUnitData( UnitManager.UnitType.Enemy_BeeWolf);
			m_DecloakDuration = t_Container.GetCustomAttribute(CustomAttribute.AttributeType.DecloakDuration).floatValue;
			m_CloakDuration  = t_Container.GetCustomAttribute(CustomAttribute.AttributeType.CloakDuration).floatValue;

			m_MaintainAltitudeBehavior = m_AIController.movementController.GetBehavior<MaintainAltitude>();
			m_EnemyUnitData = m_AIController.unitData as EnemyUnitData;
			m_DigEffect = FXManager.GetFXInstance(FXManager.FXTypes.Dig, new Vector3(), new Quaternion()).transform;
			m_DigEffect.parent = gameObject.transform;
			m_DigEffect.localScale = Vector3.one;
			m_DigEffect.rotation = Quaternion.identity;
			m_DigEffect.gameObject.SetActive(true); 
			m_DigParticleSystem = m_DigEffect.GetComponentInChildren<ParticleSystem>();
			// Emission stays off until a DigIn animation event arrives.
			m_DigParticleSystem.enableEmission  = false;
			SetState(CloakState.Cloaked);
		}
		public override void OnUpdate(){
			base.OnUpdate();
			if (!m_EnemyUnitData.forceDecloak){
				m_Timer -= Time.deltaTime;
				// Example: with CloakDuration 3 and DecloakDuration 2, the unit stays cloaked for
				// 3 seconds, then decloaked for 2, and repeats, because SetState reloads the timer
				// on each switch.
				if (m_Timer <= 0){
					switch(m_State){
						case CloakState.Cloaked:{
							SetState(CloakState.Decloaked);
						}
						break;
						case CloakState.Decloaked:{
							SetState(CloakState.Cloaked);
						}
						break;
					}
				}
			}
			Vector3 t_Pos = transform.position;
			// Flattened to y = 0 so the dig effect stays on the ground plane while the unit's
			// altitude changes.
			t_Pos.y = 0;
			m_DigEffect.transform.position = t_Pos;
			if (m_State == CloakState.Cloaked){
				if (m_EnemyUnitData.forceDecloak){
					SetState(CloakState.Decloaked);
					// Zeroing the timer means that once forceDecloak clears, the next update
					// counts below zero and cloaks again immediately.
					m_Timer = 0f;
				}
			} 
		}
		public override void OnExit(){
			base.OnExit();
			FXManager.DestroyFXInstance(m_DigParticleSystem.gameObject);
		}

		void SetState(CloakState in_State){
			m_State = in_State;
			switch(m_State){
				case CloakState.Cloaked:{

					m_Timer = m_CloakDuration;
					m_AIController.animator.SetBool("Cloaked", true);
				}
				break;
				case CloakState.Decloaked:{
					m_Timer = m_DecloakDuration;
					m_AIController.animator.SetBool("Cloaked", false);
				}
				break;
			}
		}

		void HandleAnimationEventReceived(string in_Name){
			// Any event name other than DigIn counts as surfacing, which turns emission off and
			// clears isCurrentlyCloaked.
			if (in_Name == "DigIn"){
				m_DigParticleSystem.enableEmission = true;
				(m_AIController.unitData as EnemyUnitData).isCurrentlyCloaked = true;
			}
			else{
				m_DigParticleSystem.enableEmission = false;
				(m_AIController.unitData as EnemyUnitData).isCurrentlyCloaked = false;
			}
		}
	}
}
