/*
 * Switches a worker bee's appearance. ChangeSkin sets the animator's "Outfit" parameter and shows
 * only the objects of the matching skin. ChangeToRambee removes the renderer from the mesh baker,
 * swaps in the rambee mesh, rebakes it and plays the spawn particle. Setting isMarked to true
 * activates the touch marker.
 */
namespace DorneBex.BaF.Units
{
	using UnityEngine;
	using System.Collections.Generic;
	using DorneBex.Utils.MeshBaking;

	public class WorkerBeeSkinManager : MonoBehaviour
	{
		/// <summary>
		/// Nested skin record that has more skin types than the standalone BeeWorkerSkin and
		/// exposes its fields publicly.
		/// </summary>
		[System.Serializable]
		public class BeeWorkerSkin
		{
			public enum SkinTypes
			{
				Water,
				Nectar,
				Pollen,
				HoneyDew,
				Tower,
				None
			}
			
			public SkinTypes skinType
			{ 
				get { return m_SkinType; }
				private set { m_SkinType = value; }
			}
			
			public GameObject[] gameObjects
			{
				get { return m_GameObjects; }
				private set { m_GameObjects = value; }
			}
			
			public GameObject[] m_GameObjects;
			
			public SkinTypes m_SkinType;
		}

		[SerializeField]
		private List <BeeWorkerSkin>
			m_Skins = new List <BeeWorkerSkin> ();

		[SerializeField]
		private Animator
			m_Animator;

		[SerializeField]
		private Renderer
			m_Renderer;

		[SerializeField]
		private Mesh
			m_RambeeMesh;

		[SerializeField]
		private ParticleSystem
			m_SpawnParticle;

		[SerializeField]
		private bool
			m_MarkedBee;

		public bool isMarked
		{
			get { return m_MarkedBee; }
			set
			{
				m_MarkedBee = value;
				
				// Setting the flag to false only stores it and does not deactivate the marker
				// here.
				if (m_MarkedBee)
				{
					GetComponent <WorkerTouchControl> ().ActivateMarker ();
				}
			}
		}
		
		void Start ()
		{
		
		}		
	
		public void ChangeSkin (BeeWorkerSkin.SkinTypes in_SkinType)
		{
			// set property in anim controller which type is used
			m_Animator.SetFloat ("Outfit", (int)in_SkinType);
			
			// activate skined game objects and desactivate others
			for (int i = 0; i < m_Skins.Count; i++)
			{
				var skin = m_Skins [i];
				// Every entry whose type matches is shown, so the None type hides all skin
				// objects.
				if (skin.skinType == in_SkinType)
				{
					for (int j = 0; j < skin.gameObjects.Length; j++)
					{
						// Objects are scaled rather than deactivated, so they stay active when
						// hidden.
						skin.gameObjects [j].transform.localScale = Vector3.one;
					}
				}
				else
				{
					for (int j = 0; j < skin.gameObjects.Length; j++)
					{
						skin.gameObjects [j].transform.localScale = Vector3.zero;
					}
				}
			}
		}

		public void ChangeToRambee ()
		{
			m_Renderer.enabled = true;
			var bakedObject = GetComponent <BakedObject> ();
			var oldMeshes = bakedObject.GetRenderers <SkinnedMeshRenderer> ();
			
			// Instead set the active flag to false, we want to destroy the uv2 of the old mesh
			MeshBakerManager.Instance.Delete (m_Renderer.gameObject, LayerMask.NameToLayer ("WorkerBee"), bakedObject.meshBakerID);

			(m_Renderer as SkinnedMeshRenderer).sharedMesh = m_RambeeMesh;
			
			// Rebaking after the mesh swap uses the same layer and baker ID as the deletion, so
			// the baked data reflects the rambee mesh.
			MeshBakerManager.Instance.Bake (m_Renderer.gameObject, LayerMask.NameToLayer ("WorkerBee"), bakedObject.meshBakerID);
			m_SpawnParticle.Play ();
		}
	}
}
