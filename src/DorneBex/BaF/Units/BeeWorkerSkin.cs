/*
 * Serializable record that pairs a skin type with the game objects belonging to it. Both are set
 * in the inspector and exposed through properties whose setters are private.
 */
namespace DorneBex.BaF.Units
{
	using UnityEngine;

	[System.Serializable]
	public class BeeWorkerSkin : MonoBehaviour
	{
		public enum SkinTypes
		{
			water,
			nectar,
			pollen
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

		[SerializeField]
		GameObject[] m_GameObjects;

		[SerializeField]
		SkinTypes m_SkinType;
	}
}
