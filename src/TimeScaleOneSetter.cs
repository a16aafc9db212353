using UnityEngine;

/// <summary>
/// Resets the timescale to 1 when started. 
/// </summary>
public class TimeScaleOneSetter : MonoBehaviour {

	void Start ()
    {
        Time.timeScale = 1;
	}
}
