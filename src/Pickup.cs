/*
 * A collectible spinning about its local up axis at rotationSpeed degrees per second, tagged with
 * a PickupType.
 */
using UnityEngine;

public enum PickupType {
	A,
	B,
	C,
	D
}

public class Pickup : MonoBehaviour {

	public float rotationSpeed;

	public PickupType pickupType;

	void Update() {
		transform.Rotate(Vector3.up * rotationSpeed * Time.deltaTime);
	}
}
