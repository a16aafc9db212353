/*
 * A popup listing the sub-waves of one wave, each row showing the enemy count as "Nx" and the
 * enemy's icon. Initialise sizes the window and builds the rows, and from then on Update keeps it
 * above a fixed world point projected to the screen. Closing destroys the window.
 */
using System;
using DorneBex.BaF.Config;
using DorneBex.BaF.Game;
using DorneBex.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{	
	public class WaveInfoWindowController : MonoBehaviour 
	{		
		[SerializeField]
		private RectTransform 	m_WaveInfoLinePrefab;

		[SerializeField]
		private float			m_PaddingTop = 40.0f;

		private WaveConfig 		m_WaveConfig;

		private Vector3			m_ReferenceWorldPosition;

		private RectTransform 	m_RectTransform;

		#region Unity

		void Update()
		{
			// m_RectTransform is set only by Initialise, so no tracking happens before it runs.
			if(m_RectTransform != null)
			{
				Vector3 finalPos = Camera.main.WorldToScreenPoint(m_ReferenceWorldPosition);
				// Lifts the window by a quarter of its height above the projected point.
				finalPos += Vector3.up * m_RectTransform.sizeDelta.y * 0.25f;
				transform.position = finalPos;
			}
		}

		#endregion

		#region Functions

		public void Initialise(WaveConfig in_WaveConfig, Vector3 in_ReferenceWorldPosition)
		{		
			m_RectTransform 			= GetComponent<RectTransform>();
			m_ReferenceWorldPosition 	= in_ReferenceWorldPosition;
			
			if (in_WaveConfig != null)
			{
				float offset = -m_PaddingTop;

				// Height is rows times the prefab row height plus top padding, e.g. 3 rows of 30
				// px with 40 padding gives 130.
				m_RectTransform.sizeDelta = new Vector2(m_RectTransform.sizeDelta.x, in_WaveConfig.subWaves.Length * m_WaveInfoLinePrefab.rect.height + m_PaddingTop);

				// Rows are stacked downward from -m_PaddingTop; only non-null entries create a row
				// and move the offset.
				for (int i = 0; i < in_WaveConfig.subWaves.Length; i++)
				{
					UnitSpawnData unitSpawnData = in_WaveConfig.subWaves[i];
					if (unitSpawnData != null)
					{
						RectTransform rowGO = UnityEngine.Object.Instantiate(m_WaveInfoLinePrefab);
						rowGO.SetParent(transform);
						rowGO.localPosition = new Vector3(0, offset, 0);

						Text amountLabel = rowGO.GetComponentInChildren<Text>();
						amountLabel.text = unitSpawnData.amount.ToString() + "x";

						// If the unit database has no entry for this unit type, the row keeps its
						// prefab icon.
						var enemyData = GameParams.unitDB.GetEnemyUnitData(unitSpawnData.unitType);
						if (enemyData != null)
						{
							Image icon = rowGO.GetComponentInChildren<Image>();
							icon.sprite = enemyData.icon;
						}

						offset -= rowGO.rect.height;
					}
				}
			}

			GetComponent<Animator>().SetTrigger("MoveIn");
		}

		#endregion

		#region Buttons

		public void OnCloseButtonPressed()
		{
			try
			{
				Destroy(gameObject);
			}
			catch(Exception exception)
			{
				ExceptionHandler.HandleException(exception);
			}
		}

		#endregion
	}
}
