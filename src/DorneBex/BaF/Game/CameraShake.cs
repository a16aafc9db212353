using DorneBex.Utils;
using UnityEngine;

namespace DorneBex.BaF.Game
{
	public class CameraShake : MonoBehaviour
	{
		private static CameraShake g_Instance = null;

		/// <summary>
		/// The m_ duration.
		/// length in seconds
		/// </summary>
		[SerializeField]
		private float m_Duration = 1.0f;

		/// <summary>
		/// The m_ speed.
		/// Use this for making more or less spasms
		/// </summary>
		[SerializeField]
		private float m_Speed = 1.0f;

		/// <summary>
		/// The m_ magnitude.
		/// use this to controll the distance the camera is from its original position
		/// </summary>
		[SerializeField]
		private float m_Magnitude = 1.0f;

		private bool m_Active;

		[SerializeField]
		private bool test;

		private GameCam m_Camera;

		private float m_Timer;

		private float m_RandomOffset;

		private float m_DefaultDuration;

		private float m_DefaultSpeed;

		private float m_DefaultMagnitude;

		void Awake()
		{
			m_DefaultDuration = m_Duration;
			m_DefaultSpeed = m_Speed;
			m_DefaultMagnitude = m_Magnitude;
			if (g_Instance == null) {
				g_Instance = this;
			}
		}

		void OnDestroy()
		{
			g_Instance = null;
			if (m_Camera != null) {
				m_Camera.OnCameraPositionUpdated -= OnCameraPositionUpdated;
			}

		}

		// Update is called once per frame
		void Update()
		{
			if (m_Camera == null) {
				m_Camera = FindObjectOfType<GameCam>();
				if (m_Camera != null) {
					m_Camera.OnCameraPositionUpdated -= OnCameraPositionUpdated;
					m_Camera.OnCameraPositionUpdated += OnCameraPositionUpdated;
				}
			}

			if (test) {
				test = false;
				Shake();
			}
		}

		/// <summary>
		/// Shake the camera with basic values
		/// </summary>
		public static void Shake()
		{
			if (g_Instance != null) {
				g_Instance.m_Duration = g_Instance.m_DefaultDuration;
				g_Instance.m_Speed = g_Instance.m_DefaultSpeed;
				g_Instance.m_Magnitude = g_Instance.m_DefaultMagnitude;
				g_Instance.StartShake();
			}
		}

		private void StartShake()
		{
			m_Timer = 0;
			m_Active = true;
			m_RandomOffset = Random.Range(-10000.0f, 10000.0f);
		}

		/// <summary>
		/// Shake the camera with adjusted values
		/// </summary>
		/// <param name="in_Duration">In_ duration.</param>
		/// <param name="in_Speed">In_ speed.</param>
		/// <param name="in_Magnitude">In_ magnitude.</param>
		public static void Shake(float in_Duration, float in_Speed, float in_Magnitude)
		{
			if (g_Instance != null) {
				g_Instance.m_Duration = in_Duration;
				g_Instance.m_Speed = in_Speed;
				g_Instance.m_Magnitude = in_Magnitude;
				g_Instance.StartShake();
			}
		}

		private void UpdateCameraShake()
		{
			if (m_Camera == null) {
				return;
			}
			float timeProgress = (m_Timer / m_Duration);
			float localMagnitude = 1.0f - Mathf.Clamp01(2.0f * timeProgress - 1.0f);
			float offsetSpeed = (m_RandomOffset + m_Speed * timeProgress);
			float x = Mathf.PerlinNoise(offsetSpeed, 0.0f) * 2.0f - 1.0f;
			float y = Mathf.PerlinNoise(0.0f, offsetSpeed) * 2.0f - 1.0f;
			float z = Mathf.PerlinNoise(offsetSpeed, offsetSpeed) * 2.0f - 1.0f;
			x *= m_Magnitude * localMagnitude;
			y *= m_Magnitude * localMagnitude;
			z *= m_Magnitude * localMagnitude;

			transform.position = m_Camera.pivotPosition + new Vector3(x, y, z);
			m_Timer += Time.deltaTime;

			if (timeProgress >= 1f) {
				m_Active = false;
			}
		}

		private void OnCameraPositionUpdated()
		{
			try {
				if (m_Active) {
					UpdateCameraShake();
				}
			} catch (System.Exception e) {
				ExceptionHandler.HandleException(e);
			}
		}
	}
}
