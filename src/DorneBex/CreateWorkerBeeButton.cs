using UnityEngine;

namespace DorneBex {
	public class CreateWorkerBeeButton : MonoBehaviour {
		// Use this for initialization
		void Start () {
		
		}
	
		// Update is called once per frame
		void Update () {
		
		}
	}
}
