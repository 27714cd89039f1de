using UnityEngine;
using System.Collections.Generic;

public class GameController : MonoBehaviour {

	Dictionary<PickupType, int> pickupCounts = new Dictionary<PickupType, int>();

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
		int count;
		pickupCounts.TryGetValue(pickupType, out count);
		pickupCounts[pickupType] = count + 1;
	}

	public void Finished() {
		string log = "Finished:";
		foreach(PickupType pickupType in System.Enum.GetValues(typeof(PickupType))) {
			int count;
			pickupCounts.TryGetValue(pickupType, out count);
			log += " " + pickupType + "=" + count;
		}
		Debug.Log(log);
		Time.timeScale = 0;
	}
}
