/*
 * Spins the object about its local Y axis at angleSpeed degrees per second.
 */
using UnityEngine;

public class Rotator : MonoBehaviour {
	public float angle;
	public float angleSpeed = 360;

	void Update () {
		angle = angle + angleSpeed * Time.deltaTime;
		transform.localRotation = Quaternion.Euler(0, angle, 0);
	}
}
