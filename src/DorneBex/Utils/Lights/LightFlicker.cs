/*
 * Varies the attached Light's intensity between m_MinIntensity and m_MaxIntensity by walking along
 * one fixed row of Perlin noise, so the flicker changes smoothly. m_FlickerSpeed sets how far
 * along the row it moves each second.
 */
using UnityEngine;

namespace DorneBex.Utils.Lights
{
	[RequireComponent( typeof( Light ))]
	public class LightFlicker : MonoBehaviour {
		[SerializeField] private float m_MinIntensity;
		[SerializeField] private float m_MaxIntensity = 1f;
		[SerializeField] private float m_FlickerSpeed = 1f;

		private Light m_Light;

		private float m_NoiseParamX;
		private float m_NoiseParamY;

		// Use this for initialization
		void Start ( ) {
			m_Light = GetComponent<Light>();
		}
	
		// Update is called once per frame
		void Update () 
		{
			m_NoiseParamX += Time.deltaTime * m_FlickerSpeed;
			m_Light.intensity = Mathf.Lerp( m_MinIntensity, m_MaxIntensity,
				Mathf.PerlinNoise(m_NoiseParamX, m_NoiseParamY) );
		}
	}
}
