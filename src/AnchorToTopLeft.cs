using UnityEngine;

public class AnchorToTopLeft : MonoBehaviour {
	
	public Camera cam;

	public static Bounds GetSurroundingRendererBoundsOfObject(GameObject go) {

		Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
		// With no renderers the bounds are a zero-size box at the object's own position, so Anchor then
		// puts the object itself at the top-left.
		if(renderers.Length == 0) {
			return new Bounds(go.transform.position, Vector3.zero);
		}

		Bounds allBounds = renderers[0].bounds;
		for (int i = 1; i < renderers.Length; i++) {
			allBounds.Encapsulate(renderers[i].bounds);
		}

		return allBounds;
	}


	void Awake() {
		Anchor();
	}

	// Update is called once per frame
	void Update () {
		Anchor();
	}

	void Anchor() {
		Bounds surArea = GetSurroundingRendererBoundsOfObject(gameObject);
		Vector3 objTopLeft = surArea.center;
		objTopLeft += surArea.extents.y * Vector3.up;
		objTopLeft += surArea.extents.x * Vector3.left;

		Vector3 screenTopLeft = cam.ViewportToWorldPoint(new Vector3(0f, 1f, 0f));
		// Keep the object's own depth so only x and y shift; the viewport point is taken at zero
		// distance from the camera.
		screenTopLeft.z = objTopLeft.z;
		this.transform.position += screenTopLeft - objTopLeft;
	}

}
