// Does Unity's part: builds a level as a scene holds it, steps it at 50 frames a second, and sends contacts.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Objects start inactive so that fields can be set before SetActive(true) runs Awake. Only the
// Transform, which the constructor adds while the object is still active, is already awake.
GameObject Inactive(string name, string tag = "Untagged", float x = 0) {
	GameObject go = new GameObject(name) { tag = tag };
	go.SetActive(false);
	go.transform.position = new Vector3(x, 0, 0);
	return go;
}

Camera cam = new GameObject("Camera").AddComponent<Camera>();
GameObject hud = Inactive("HUD");
hud.AddComponent<Renderer>().size = new Vector3(2, 1, 0);
hud.AddComponent<AnchorToTopLeft>().cam = cam;
hud.SetActive(true);
Console.WriteLine("HUD anchored at " + hud.transform.position);

GameObject sky = Inactive("Sky");
MeshFilter filter = sky.AddComponent<MeshFilter>();
filter.sharedMesh = new Mesh { triangles = new[] { 0, 1, 2 }, normals = new[] { Vector3.forward } };
sky.AddComponent<InvertNormals>();
// The first pass prints the mesh as built and then wakes InvertNormals. The second pass prints it
// after that, and its SetActive(true) wakes nothing because each component wakes only once.
for (int i = 0; i < 2; i++) {
	Console.WriteLine($"Sky triangle {string.Join(",", filter.sharedMesh.triangles)}, normal {filter.sharedMesh.normals[0]}");
	sky.SetActive(true);
}

GameObject babyObject = Inactive("Baby");
Rigidbody body = babyObject.AddComponent<Rigidbody>();
CapsuleCollider capsule = babyObject.AddComponent<CapsuleCollider>();
Baby baby = babyObject.AddComponent<Baby>();
Animation animation = baby.babyAnimation = babyObject.AddComponent<Animation>();
string[] clips = { "Run", "Jump", "Slide" };
foreach (string clip in clips) animation[clip].length = 1;
baby.forwardSpeed = 10;
baby.horizontalSpeed = 5;
baby.jumpForce = 300;
baby.slidingForwardSpeedCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
baby.slideDuration = 1;
baby.pickupAudioClip = new AudioClip { length = 0.5f };
babyObject.SetActive(true);
// Some clip must always be playing, since the status line uses clips.First, which throws when none
// matches.
animation.CrossFade("Run");

Collision ground = new Collision { gameObject = Inactive("Ground", "Ground") };
List<GameObject> triggers = new List<GameObject> { Inactive("Pickup A", "Pickup", -10), Inactive("Pickup C", "Pickup", -30), Inactive("Finish", "Finish", -70) };
for (int i = 0; i < 2; i++) {
	Pickup pickup = triggers[i].AddComponent<Pickup>();
	pickup.pickupType = i == 0 ? PickupType.A : PickupType.C;
	pickup.rotationSpeed = 90;
}
foreach (GameObject go in triggers.Append(ground.gameObject)) {
	go.AddComponent<Collider>();
	go.SetActive(true);
}

// Runs until Time.timeScale is 0, which GameController.Finished sets.
for (int frame = 0; Time.timeScale > 0; frame++) {
	// At 0.02 s a frame, the right arrow is held from 1 s to 1.5 s, Up for one frame at 1.8 s so
	// only one key-down is seen, and Down from 3.2 s to 3.8 s.
	KeyCode[] held = frame >= 50 && frame < 75 ? new[] { KeyCode.RightArrow } : frame == 90 ? new[] { KeyCode.UpArrow } : frame >= 160 && frame < 190 ? new[] { KeyCode.DownArrow } : new KeyCode[0];
	// Sampled before the step, so a landing is the frame that goes from above ground to at or
	// below it.
	bool airborne = babyObject.transform.position.y > 0;
	Engine.Step(0.02f, held);
	Vector3 position = babyObject.transform.position;
	// The ground is the plane y = 0: the baby is put back on it and its fall is stopped.
	if (position.y <= 0) {
		babyObject.transform.position = position = new Vector3(position.x, 0, position.z);
		body.velocity.y = 0;
		if (airborne) babyObject.SendMessage("OnCollisionEnter", ground, SendMessageOptions.DontRequireReceiver);
	}
	// Every tenth frame, 0.2 s apart. A capsule direction of 0 means it lies along x, which is how
	// sliding shows.
	if (frame % 10 == 0) {
		string spins = string.Join(", ", triggers.Where(t => t.tag == "Pickup").Select(t => $"{t.name} at {t.transform.eulerAngles.y:F0}°"));
		Console.WriteLine($"t={Time.time:F2} baby at {position} playing {clips.First(animation.IsPlaying)}, sliding {capsule.direction == 0}; {spins}");
	}
	// Only the first listed trigger whose x the baby has reached fires in a frame, and it is then
	// removed. So triggers fire in list order, at most one per frame.
	GameObject reached = triggers.FirstOrDefault(t => t.transform.position.x >= position.x);
	if (reached != null) {
		triggers.Remove(reached);
		babyObject.SendMessage("OnTriggerEnter", reached.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
	}
}
