/*
 * Spins its object about the negative Z axis at 200 degrees per second.
 */
using UnityEngine;

public class SpinWaiting : MonoBehaviour {
	
	void Start () {
	}
	
	void Update () {
		transform.Rotate(new Vector3(0, 0, -1) * Time.deltaTime * 200.0f);
	}
}
