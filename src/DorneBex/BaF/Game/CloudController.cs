/*
 * Surrounds the hex grid with four cloud panes, built once on the first Update from the
 * BoxCollider of the HexGrid found in the scene. Each pane is a copy of m_CloudPrefab laid flat,
 * turned toward its edge, placed m_Margin outside that edge at height 1.5, and stretched along
 * local x to span the edge plus both margins. The front pane's shared material and its _MainTex
 * vertical offset are then kept in fields.
 */
using System;
using DorneBex.BaF.Hex;
using UnityEngine;

namespace DorneBex.BaF.Game
{
	public class CloudController : MonoBehaviour
	{
		[SerializeField]
		private GameObject m_CloudPrefab;
		[SerializeField]
		private float m_Margin = 5f;
		[SerializeField]
		private float m_CloudSpeed = 1f;

		private bool m_Intitialized;
		private Material m_CloudMaterial;
		private float m_CurrentTextureOffset;
		private float m_YOffset;

		private void Awake()
		{
		
		}

		// Update is called once per frame
		void Update()
		{
			if (!m_Intitialized)
			{
				// The flag is set before CreateClouds, so if building throws it is not retried
				// every frame.
				m_Intitialized = true;
				CreateClouds ();
			}
			m_CurrentTextureOffset += Time.deltaTime * m_CloudSpeed;
		}

		private void CreateClouds()
		{
			BoxCollider hexGridCollider = UnityEngine.Object.FindObjectOfType<HexGrid>().GetComponent<BoxCollider>();
			GameObject leftCloudPane = Instantiate(m_CloudPrefab);
			leftCloudPane.transform.rotation = Quaternion.Euler(90f, 0f,0f);
			// Panes are placed as if the grid spans z from -size.z to 0: this pane sits m_Margin
			// beyond -size.z, and the next one sits m_Margin beyond 0.
			leftCloudPane.transform.position = new Vector3(hexGridCollider.center.x, 1.5f, -m_Margin - hexGridCollider.size.z);
			var scale = leftCloudPane.transform.localScale;
			// Example: collider size.x 20, prefab scale.y 1 and margin 5 give scale.x = 20 + 1 +
			// 10 = 31.
			scale.x = hexGridCollider.size.x + scale.y + 2f * m_Margin;
			leftCloudPane.transform.localScale = scale;

			GameObject rightCloudPane = Instantiate(m_CloudPrefab);
			rightCloudPane.transform.rotation = Quaternion.Euler(90f, 180f,0f);
			rightCloudPane.transform.position = new Vector3(hexGridCollider.center.x, 1.5f, +m_Margin);
			scale = rightCloudPane.transform.localScale;
			scale.x = hexGridCollider.size.x + scale.y + 2f * m_Margin;
			rightCloudPane.transform.localScale = scale;
			
			GameObject backUpCloudPane = Instantiate(m_CloudPrefab);
			backUpCloudPane.transform.rotation = Quaternion.Euler(90f, 90f, 0f);
			backUpCloudPane.transform.position = new Vector3(-m_Margin, 1.5f, hexGridCollider.center.z);
			scale = backUpCloudPane.transform.localScale;
			scale.x = hexGridCollider.size.z + scale.y + 2f * m_Margin;
			backUpCloudPane.transform.localScale = scale;

			GameObject frontCloudPane = Instantiate(m_CloudPrefab);
			frontCloudPane.transform.rotation = Quaternion.Euler(90f, -90f, 0f);
			frontCloudPane.transform.position = new Vector3(hexGridCollider.size.x + m_Margin, 1.5f, hexGridCollider.center.z);
			scale = frontCloudPane.transform.localScale;
			scale.x = hexGridCollider.size.z + scale.y + 2f * m_Margin;
			frontCloudPane.transform.localScale = scale;

			m_CloudMaterial = frontCloudPane.GetComponent<MeshRenderer>().sharedMaterial;

			m_YOffset = m_CloudMaterial.GetTextureOffset("_MainTex").y;
		}

		private void OnLevelLoaded()
		{
			try
			{
				// Unsubscribing before building means a repeated load event cannot build a second
				// set; exceptions go to the shared handler.
				Level.OnLevelLoaded -= OnLevelLoaded;
				CreateClouds();
			}
			catch (Exception ex)
			{
				Utils.ExceptionHandler.HandleException(ex);
			}
		}
	}
}
