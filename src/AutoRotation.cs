/*
 * Spins its object continuously by euler degrees per second on each axis.
 */
using UnityEngine;

public class AutoRotation : MonoBehaviour {
	[SerializeField] private Vector3 euler;
	
	void Start () {
	
	}
	
	void Update () {
	    transform.Rotate (euler * Time.deltaTime);
	}
}
