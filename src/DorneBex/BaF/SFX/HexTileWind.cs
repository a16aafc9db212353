using System;
using UnityEngine;

namespace DorneBex.BaF.SFX
{
	public class HexTileWind : MonoBehaviour {

		/// <summary>
		/// X: Turbulence Vertex Strength
		/// Y: Turbulence Vertex Frequency
		/// Z: Object Strength
		/// W: Object Frequency
		/// </summary>
		[SerializeField] private Vector4 Wind = new Vector4(0.85f, 0.075f, 0.4f, 0.5f);
		[SerializeField] private float WindFrequency = .75f;
		[SerializeField] private float GrassWindFrequency = 1.5f;

    	private void Start () {

    		Shader.SetGlobalColor("_Wind", Wind);
    		Shader.SetGlobalColor("_GrassWind", Wind);
    	}

    	private void Update () {
		}
	}
}
