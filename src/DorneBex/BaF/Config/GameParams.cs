/*
 * Holds the unit, global parameter and premium item data assets behind static accessors on one
 * GameParams object. The first Awake claims the static slot, keeps the object across scene loads
 * only in Play Mode, and initialises persistence; any later copy destroys itself. The static
 * properties look the object up in the scene while the slot is empty, so they also work before
 * Awake has run.
 */
using UnityEngine;
using DorneBex.BaF.Persistence;

namespace DorneBex.BaF.Config
{
	[ExecuteInEditMode]
	public class GameParams : MonoBehaviour
	{
		private const string ASSET_PATH = "Assets\\Resources\\";
		private static GameParams g_Instance = null;

		[SerializeField] private UnitDatabase m_UnitDatabase = null;
		[SerializeField] private GlobalParameters m_GlobalParameters = null;
		[SerializeField] private PremiumItemDatabase m_PremiumItemDatabase = null;

		/// <summary>
		/// This class should exist only once, as a singleton.
		/// </summary>
		/// <returns>GameParams instance</returns>
		public static GameParams Instance()
		{
			// Unlike the static properties below, this does no scene lookup and returns null until
			// Awake has stored an instance.
			return g_Instance;
		}

		public void Awake()
		{
			// Accepting this as well as null lets Awake run again on the object already in the
			// slot without destroying it.
			if(g_Instance == null || g_Instance == this)
			{
				g_Instance = this;
				// Only during Play Mode
				if(Application.isPlaying)
				{
					DontDestroyOnLoad(gameObject);		
				}

				PersistenceManager.Initialise();

			}
			else
			{
				// Cannot instantiate more than one instance of this class
				Destroy(gameObject);
			}
		}

		public static UnitDatabase unitDB
		{
			get
			{
				if(g_Instance == null)
				{
					// A found object is cached in the slot, and null is returned when the scene
					// has no GameParams.
					g_Instance = FindObjectOfType<GameParams>();
				}
				if(g_Instance != null)
				{
					return g_Instance.m_UnitDatabase;
				}
				return null;
			}
		}

		public static GlobalParameters globalParameters
		{
			get
			{
				if(g_Instance == null)
				{
					g_Instance = FindObjectOfType<GameParams>();
				}
				if(g_Instance != null)
				{
					return g_Instance.m_GlobalParameters;
				}
				return null;
			}
		}

		public static PremiumItemDatabase premiumItemDB
		{
			get
			{
				if(g_Instance == null)
				{
					g_Instance = FindObjectOfType<GameParams>();
				}
				if(g_Instance != null)
				{
					return g_Instance.m_PremiumItemDatabase;
				}
				return null;
			}
		}
	}
}
