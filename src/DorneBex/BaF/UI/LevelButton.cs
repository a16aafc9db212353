/*
 * Drives one node on the level-selection map. Initialise works out whether the level is locked,
 * unlocked or completed from saved progress and the level's predecessors, then styles the button,
 * label, stars and connecting path to match. MoveIn and MoveOut play the node's enter and exit
 * animations. A worker bee marks the level the player should play next, and menu open and close
 * events hide or show that bee. OnClick sends the player to the purchase menu, the level preview
 * or the intro level, depending on state and level-pack ownership.
 */
using System.Collections;
using DorneBex.BaF.Audio;
using DorneBex.BaF.Game;
using DorneBex.BaF.Persistence;
using DorneBex.Utils;
using DorneBex.Utils.ObjectPooling;
using static DorneBex.Utils.SystemTime;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
	public class LevelButton : MonoBehaviour
	{
		/// <summary>
		/// One-based number shown on the label, overwritten by Initialise; the level-pack checks
		/// compare it against 11.
		/// </summary>
		[SerializeField]
		private int m_LevelIndex;
		[SerializeField]
		private Text m_Label;
		[SerializeField]
		private Image m_Image;
		[SerializeField]
		private Image m_HoneyDewFill;
		[SerializeField]
		private Image m_HoneyDewFillBackground;
		[SerializeField]
		private Sprite m_UnlockedSprite;
		[SerializeField]
		private Sprite m_LockedSprite;
		[SerializeField]
		private Color m_PathUnlockedColor;
		[SerializeField]
		private Color m_PathLockedColor;
		[SerializeField]
		private Color m_PathLockedNoLevelPackColor;
		[SerializeField]
		private Color m_PathNoLevelYetColor;
		[SerializeField]
		private Color m_UnlockedLevelPackageColor;
		[SerializeField]
		private Color m_LockedLevelPackageColor;
		[SerializeField]
		private Transform m_WorkerBeePrefab;
		[SerializeField]
		private Transform m_WorkerBeeAnchor;
		[SerializeField]
		private Image[] m_Stars;
		[SerializeField]
		private GameObject m_StarsRoot;
		
		private LevelFile m_LevelFile;
		/// <summary>
		/// Starts as Locked, so a button that is never initialised behaves as locked.
		/// </summary>
		private State m_State = State.Locked;
		private Countdown m_Countdown;
		/// <summary>
		/// Created on first use by ShowWorkerBee and kept for reuse, so that menu events can hide
		/// and show it without rebuilding it.
		/// </summary>
		private Transform m_WorkerBeeInstance;

		[SerializeField]
		private Sprite m_MovieImage;

		private void Update()
		{
			if (m_Countdown != null && m_HoneyDewFill.enabled)
			{
				m_HoneyDewFill.fillAmount = m_Countdown.GetNormalizedTimeFill();
			}
		}

		private void OnApplicationFocus(bool focusStatus)
		{
			if (m_HoneyDewFill.enabled)
			{
				ShowLevelHoneyDewFill();
			}
		}


		private void OnEnable()
		{
			// Removing each handler before adding it stops repeated enable cycles from registering
			// the same handler twice.
			MenuManager.OnMenuOpened -= OnMenuOpened;
			MenuManager.OnMenuOpened += OnMenuOpened;
			MenuManager.OnMenuClosed -= OnMenuClosed;
			MenuManager.OnMenuClosed += OnMenuClosed;
		}

		private void OnDisable()
		{
			// Sends the bee back to the pool so that a disabled button leaves no bee on screen,
			// then unhooks the menu events.
			if (m_WorkerBeeInstance != null)
			{
				ObjectPool.Despawn(m_WorkerBeeInstance.gameObject);
				m_WorkerBeeInstance = null;
			}
			MenuManager.OnMenuOpened -= OnMenuOpened;
			MenuManager.OnMenuClosed -= OnMenuClosed;
		}

		/// <summary>
		/// Decides the state in priority order: completed beats start level, and the start level
		/// beats predecessor checks. A level with no completed predecessor, or a null level, stays
		/// Locked.
		/// </summary>
		public void Initialise(LevelFile in_LevelFile, Image in_PathImage)
		{
			m_State = State.Locked;
			m_StarsRoot.SetActive(in_LevelFile != null && in_LevelFile.id != "IntroLevel");


			if(in_LevelFile != null)
			{
				if(PersistenceManager.IsLevelCompleted(in_LevelFile.id))
				{
					m_State = State.UnlockedCompleted;
				}
				else if(in_LevelFile == LevelManager.Instance.startLevel) //the first level is always unlocked
				{
					m_State = State.Unlocked;
				}
				else
				{
					// A single completed predecessor is enough to unlock the level, so on a
					// branching map any incoming path opens it.
					foreach(LevelFile levelFile in in_LevelFile.predecessors)
					{
						if(PersistenceManager.IsLevelCompleted(levelFile.id))
						{
							m_State = State.Unlocked;
							break;
						}
					}
				}
			}

			m_LevelFile = in_LevelFile;
			// Converts the zero-based index into the displayed number, so index 0 shows as "1".
			m_LevelIndex = LevelManager.Instance.GetLevelIndex(m_LevelFile) + 1;

			if(in_PathImage != null)
			{
                // Default path colour, which the Locked case and the null-level check further down
                // may replace.
                in_PathImage.color = m_PathUnlockedColor;
			}

			switch(m_State)
			{
				case State.UnlockedCompleted: 
					m_Label.text = m_LevelIndex.ToString();
					ShowLevelHoneyDewFill();
					UpdateStars();
				break;
				case State.Unlocked: 
					m_Label.text = m_LevelIndex.ToString();
	                m_Image.sprite = m_UnlockedSprite;
					ShowLevelHoneyDewFill();
				break;
				case State.Locked:
                	m_Image.sprite = m_LockedSprite;

					// The twelfth level and later (displayed number 12 or more) get the level-pack
					// colour while the pack is not owned. OnClick applies the same limit through
					// the zero-based index being greater than 10.
					if (!PersistenceManager.IsLevelPackageUnlocked() && m_LevelIndex > 11)
					{
						m_Image.color = m_LockedLevelPackageColor;
					}
					else
					{
						m_Image.color = m_UnlockedLevelPackageColor;
					}

					m_Label.text = string.Empty;
					// Locked buttons cannot be clicked, and OnClick ignores the Locked state as
					// well.
					GetComponent<Button>().interactable = false;
					m_StarsRoot.SetActive(false);

					if (in_PathImage != null)
					{
						if (!PersistenceManager.IsLevelPackageUnlocked() && m_LevelIndex > 11)
						{
							in_PathImage.color = m_PathLockedNoLevelPackColor;
						}
						else
						{
							in_PathImage.color = m_PathLockedColor;
						}
					}

				break;
			}

			if(in_PathImage != null)
			{
				if(m_LevelFile == null)
				{
                    in_PathImage.color = m_PathNoLevelYetColor;
                }

                // Leaves the path colour's alpha at zero so that the path starts invisible
                // whatever colour was chosen.
                Color color = in_PathImage.color;
                color.a = 0f;
                in_PathImage.color = color;
            }
		}

		private void UpdateStars()
		{
			LevelCompletionData levelCompletionData;
			PersistenceManager.GetLevelCompletionData(m_LevelFile.id, out levelCompletionData);
            
			// The three star images follow a fixed order: honey pot, play time, special task.
			m_Stars[0].gameObject.SetActive(levelCompletionData.starData.honeyPotStarUnlocked);
			m_Stars[1].gameObject.SetActive(levelCompletionData.starData.playTimeStarUnlocked);
			m_Stars[2].gameObject.SetActive(levelCompletionData.starData.specialTaskStarUnlocked);
		}

		public void MoveIn()
		{
			if (m_LevelFile != null)
			{
				GetComponent<Animator>().SetTrigger("MoveIn");
				GetComponent<Animator>().SetBool("IsUnlocked", m_State == State.Unlocked || m_State == State.UnlockedCompleted);
				GetComponent<Animator>().SetBool("IsCompleted", m_State == State.UnlockedCompleted);
			
				// The bee goes on the unplayed frontier level, or on a completed level that has no
				// successors, so the last level of the map keeps it.
				if (m_State == State.Unlocked || (m_State == State.UnlockedCompleted && m_LevelFile.successors.Length == 0))
				{
					// Invoke finds the method by its name string, so renaming ShowWorkerBee would
					// silently stop the bee from appearing.
					Invoke("ShowWorkerBee", 0.5f);
				}
			}
		}

		public void MoveOut()
		{
			if (m_LevelFile != null)
			{
				GetComponent<Animator>().SetTrigger("MoveOut");

				if (m_WorkerBeeInstance != null)
				{
					ObjectPool.Despawn(m_WorkerBeeInstance.gameObject);
					m_WorkerBeeInstance = null;
				}
			}
		}

		private void ShowLevelHoneyDewFill()
		{
			m_HoneyDewFill.enabled = false;
			m_HoneyDewFillBackground.enabled = false;
		}

		private void ShowWorkerBee()
		{
			if (m_WorkerBeeInstance == null)
			{
				m_WorkerBeeInstance = Instantiate(m_WorkerBeePrefab);
			}
			else
			{
				m_WorkerBeeInstance.gameObject.SetActive(true);
			}

			// Places the bee at the anchor but 10 units lower on z. It also resets the scale and
			// applies a fixed rotation, because a reused instance may still carry old values.
			m_WorkerBeeInstance.position = m_WorkerBeeAnchor.position - new Vector3(0f, 0f, 10f);
			m_WorkerBeeInstance.localScale = Vector3.one;
			m_WorkerBeeInstance.localRotation = Quaternion.Euler(9f, 133f, 353f);
			m_WorkerBeeInstance.GetComponentInChildren<Animator>().SetTrigger("Idle");
		}
		
		private void HideLevelHoneyDewFill()
		{
			m_HoneyDewFill.enabled = false;
			m_HoneyDewFillBackground.enabled = false;
		}

		private IEnumerator ShowHideWorkerBee(bool in_Show)
		{
			// Both the show and hide checks read the active menu only after these frame waits.
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame(); //waiting two frames to be sure that the menu is completely open or closed
			
			if (in_Show)
			{
				// Shows the bee again only if a bee already exists and the level-selection menu is
				// now the active one.
				if (m_WorkerBeeInstance != null && MenuManager.Instance().GetActiveMenuID() == MenuID.LevelSelection)
				{
					ShowWorkerBee();
				}
			}
			else if(m_WorkerBeeInstance != null && MenuManager.Instance().GetActiveMenuID() != MenuID.LevelSelection)
			{
				m_WorkerBeeInstance.gameObject.SetActive(false);
			}
		}
		
		public void OnClick()
		{
			if (m_State != State.Locked)
			{
				// A zero-based index above 10 is the twelfth level or later. Without the level
				// pack, clicking it opens the purchase menu instead of the level.
				if (LevelManager.Instance.GetLevelIndex(m_LevelFile) > 10 && !PersistenceManager.IsLevelPackageUnlocked())
				{
					PurchaseLevelPackMenu menu = MenuManager.Instance().OpenMenu(MenuID.PurchaseLevelPack) as PurchaseLevelPackMenu;
				}
				else if(m_LevelFile.id != "IntroLevel")
				{
					LevelPreviewMenu menu = MenuManager.Instance().OpenMenu(MenuID.LevelPreview) as LevelPreviewMenu;
					// The preview menu receives the chosen level.
					menu.levelFile = m_LevelFile;
				}
				else
				{
					//workaround to start up the movie level to play the movie only
					MenuManager.Instance().CloseAllMenus();
					LevelManager.Instance.LoadLevel(m_LevelFile);
				}
			}
		}

		private void OnMenuClosed(MenuID in_MenuID)
		{
			// Menu events have no effect until MoveIn has created a bee.
			if (m_WorkerBeeInstance != null)
			{
				StartCoroutine(ShowHideWorkerBee(true));
			}
		}

		private void OnMenuOpened(MenuID in_MenuID)
		{
			if (m_WorkerBeeInstance != null)
			{
				StartCoroutine(ShowHideWorkerBee(false));
			}
		}

		public enum State
		{
			Unlocked,
			Locked,
			UnlockedCompleted,
		}
	}
}
