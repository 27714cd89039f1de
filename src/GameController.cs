/*
 * Counts pickups per PickupType and, on Finished, logs each type's count in enum order and stops
 * play by setting Time.timeScale to 0. Instance reuses a controller found in the scene or else
 * creates one, and OnDestroy clears it so a later access searches again.
 */
using UnityEngine;

public class GameController : MonoBehaviour {

	int[] pickupCounts = new int[System.Enum.GetValues(typeof(PickupType)).Length];

	static GameController instance;
	public static GameController Instance {
		get {
			if(instance == null) {
				instance = FindObjectOfType(typeof(GameController)) as GameController;
				if(instance == null) {
					instance = new GameObject("GameController").AddComponent<GameController>();
				}
			}

			return instance;
		}
	}

	void OnDestroy() {
		if (instance == this) {
			instance = null;
		}
	}

	public void PickupHit(PickupType pickupType) {
		// The enum value is used as the index, so PickupType values must run from 0 without gaps
		// to fit the array.
		pickupCounts[(int)pickupType]++;
	}

	public void Finished() {
		string log = "Finished:";
		foreach(PickupType pickupType in System.Enum.GetValues(typeof(PickupType))) {
			log += " " + pickupType + "=" + pickupCounts[(int)pickupType];
		}
		Debug.Log(log);
		Time.timeScale = 0;
	}
}
