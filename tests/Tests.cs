/*
 * xUnit checks of the game scripts running on the Engine stub. The constructor resets Engine's
 * scene, coroutines, time and input, sends Console output to a log, and builds an active, tuned
 * Baby. Each test then advances time in 0.25 s steps with held keys, sends messages by hand, and
 * asserts positions, velocities, clips, logs and scene contents. Parallel runs are off because all
 * of that state is static.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Records the sender of each Clicked message. The stub's Call matches it only when the message
/// carries a GameObject.
/// </summary>
public class Receiver : MonoBehaviour {
	public List<GameObject> senders = new();
	void Clicked(GameObject sender) { senders.Add(sender); }
}

public class Tests {
	/// <summary>
	/// Collects Console output, where the stub's Debug.Log writes, so Finished's report can be
	/// checked.
	/// </summary>
	StringWriter log = new();
	Baby baby;

	public Tests() {
		Engine.Reset();
		Console.SetOut(log);
		GameObject go = new GameObject("Baby");
		go.AddComponent<Rigidbody>();
		go.AddComponent<CapsuleCollider>();
		baby = go.AddComponent<Baby>();
		baby.babyAnimation = go.AddComponent<Animation>();
		baby.babyAnimation["Jump"].length = 1.5f;
		baby.forwardSpeed = baby.slideDuration = 1;
		baby.horizontalSpeed = 2;
		baby.jumpForce = 100;
		baby.slidingForwardSpeedCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
		baby.pickupAudioClip = new AudioClip { length = 1 };
	}

	bool Plays(string clip) => baby.babyAnimation.IsPlaying(clip);

	void Steps(int count, params KeyCode[] held) {
		for (int i = 0; i < count; i++) Engine.Step(0.25f, held);
	}

	/// <summary>
	/// Gives other a Collider and hands that Collider to the baby, as the example's trigger loop
	/// does.
	/// </summary>
	void Trigger(GameObject other) {
		baby.gameObject.SendMessage("OnTriggerEnter", other.AddComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
	}

	[Fact]
	public void RunAndSteer() {
		Steps(2, KeyCode.RightArrow);
		Assert.Equal(-0.5f, baby.rigidbody.velocity.x);
		Assert.Equal(1f, baby.rigidbody.velocity.z);
		Assert.Equal(4f, baby.babyAnimation["Run"].speed);
	}

	[Fact]
	public void JumpOnceUntilGroundAgain() {
		// GetKeyDown holds only on the first of these steps. The empty step releases Up so the
		// next hold is a fresh press made in the air.
		Steps(2, KeyCode.UpArrow);
		Assert.True(Plays("Jump"));
		float rising = baby.rigidbody.velocity.y;
		Steps(1);
		Steps(4, KeyCode.UpArrow);
		Assert.True(Plays("Run"));
		// Five more steps give 1.25 s of gravity, 9.81 × 1.25 ≈ 12.3 off the vertical speed. So a
		// drop of more than 10 means the press in the air added no lift.
		Assert.True(baby.rigidbody.velocity.y < rising - 10);
		// A Ground-tagged collision is what lets the next press jump again.
		baby.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = new GameObject("Ground") { tag = "Ground" } }, SendMessageOptions.DontRequireReceiver);
		Steps(1);
		Steps(2, KeyCode.UpArrow);
		Assert.True(Plays("Jump"));
	}

	[Fact]
	public void SlideFollowsCurveAndKey() {
		CapsuleCollider capsule = (CapsuleCollider)baby.collider;
		Steps(2, KeyCode.DownArrow);
		Assert.True(Plays("Slide"));
		Assert.Equal(0, capsule.direction);
		Assert.Equal(-0.5f, capsule.center.y);
		float speed = baby.rigidbody.velocity.x;
		Steps(1, KeyCode.DownArrow);
		Assert.Equal(speed - 0.75f * 0.25f, baby.rigidbody.velocity.x);
		Steps(5, KeyCode.DownArrow);
		// With the key still held, Run is back by t = 2 s, so holding Down does not stretch the
		// slide.
		Assert.True(Plays("Run"));
		Steps(1);
		Steps(1, KeyCode.DownArrow);
		Assert.True(Plays("Slide"));
		Steps(1);
		Assert.True(Plays("Run"));
		Assert.Equal(1, capsule.direction);
		Assert.Equal(Vector3.zero, capsule.center);
		Steps(1, KeyCode.DownArrow);
		Steps(1, KeyCode.UpArrow);
		Steps(1, KeyCode.DownArrow);
		Assert.True(Plays("Slide"));
	}

	[Fact]
	public void PickupIsCountedDestroyedAndHeard() {
		GameObject pickup = new GameObject("Pickup") { tag = "Pickup" };
		pickup.AddComponent<Pickup>().pickupType = PickupType.B;
		Trigger(pickup);
		// The stub's Destroy removes objects from the scene at once, so an empty result means the
		// pickup was destroyed.
		Assert.Empty(pickup.GetComponentsInChildren<Pickup>());
		Assert.Same(baby.pickupAudioClip, Sources()[0].clip);
		Assert.True(Sources()[0].isPlaying);
		GameController.Instance.Finished();
		Assert.Contains("A=0 B=1 C=0 D=0", log.ToString());
	}

	[Fact]
	public void FinishLogsAndStops() {
		Trigger(new GameObject("Finish") { tag = "Finish" });
		Assert.Contains("Finished: A=0 B=0 C=0 D=0", log.ToString());
		Steps(2, KeyCode.RightArrow);
		// With timeScale 0 each step has a deltaTime of 0, which skips FixedUpdate and
		// Rigidbody.Move, so the baby stays put.
		Assert.Equal(Vector3.zero, baby.transform.position);
	}

	[Fact]
	public void PickupSpins() {
		Pickup pickup = new GameObject("Pickup").AddComponent<Pickup>();
		pickup.rotationSpeed = 90;
		Steps(2);
		// 90 degrees a second over two 0.25 s steps gives 45.
		Assert.Equal(45f, pickup.transform.eulerAngles.y);
	}

	static AudioSource[] Sources() => AudioManager.Instance.gameObject.GetComponentsInChildren<AudioSource>();

	[Fact]
	public void AudioPoolGrowsOnlyWhenBusyAndSurvivesLoad() {
		AudioManager manager = AudioManager.Instance;
		// A second AudioManager is expected to destroy its own object, leaving nothing under it in
		// the scene.
		Assert.Empty(new GameObject("Second").AddComponent<AudioManager>().gameObject.GetComponentsInChildren<AudioManager>());
		AudioClip shortClip = new AudioClip { length = 0.5f }, longClip = new AudioClip { length = 10 };
		AudioSource first = manager.Play(shortClip, 0.5f);
		for (int i = 0; i < 4; i++) manager.Play(longClip);
		Steps(2);
		// After 0.5 s the short clip has ended, so its source is reused rather than a new one
		// added.
		Assert.Same(first, manager.Play(shortClip, 0.5f));
		Assert.Equal(5, Sources().Length);
		// All five sources are busy, so this play adds a sixth.
		AudioSource grown = manager.Play(longClip);
		Steps(2);
		// At t = 1 s the reused short clip has just ended. Loading is expected to keep the manager
		// and all six sources, reset the idle one, and leave the playing one alone.
		Engine.LoadLevel(1);
		Assert.Same(manager, AudioManager.Instance);
		Assert.Equal(6, Sources().Length);
		Assert.Null(first.clip);
		Assert.Equal(1f, first.volume);
		Assert.Same(longClip, grown.clip);
	}

	[Fact]
	public void AnchorsToTopLeft() {
		Camera cam = new GameObject("Camera").AddComponent<Camera>();
		GameObject hud = new GameObject("HUD"), child = new GameObject("Child"), bare = new GameObject("Bare");
		child.transform.parent = hud.transform;
		child.transform.position = new Vector3(-2, 1, 3);
		hud.AddComponent<Renderer>().size = child.AddComponent<Renderer>().size = new Vector3(2, 2, 0);
		foreach (GameObject go in new[] { hud, bare }) {
			go.SetActive(false);
			go.AddComponent<AnchorToTopLeft>().cam = cam;
			go.SetActive(true);
		}
		Steps(2);
		// With the camera at the origin, size 5 and aspect 1, the viewport's top-left is (−5, 5),
		// where bare lands. The hud and child bounds together span x −3..1 and y −1..2, so moving
		// their corner (−3, 2) there shifts hud by (−2, 3).
		Assert.Equal(new Vector3(-2, 3, 0), hud.transform.position);
		Assert.Equal(new Vector3(-5, 5, 0), bare.transform.position);
	}

	[Fact]
	public void ButtonEventsReachTheirTrigger() {
		GameObject go = new GameObject("Button");
		Button button = go.AddComponent<Button>();
		ButtonMessage relay = go.AddComponent<ButtonMessage>();
		relay.functionName = "Clicked";
		Receiver receiver = go.AddComponent<Receiver>();
		Action[] events = { button.Enter, button.Hover, button.Exit, button.Down, button.Press, button.Up };
		// Each round fires all six events once. With trigger set to the i-th ButtonEvents value,
		// exactly one event reaches the receiver, so the count grows by one.
		for (int i = 0; i < events.Length; i++) {
			relay.trigger = (ButtonEvents)i;
			foreach (Action buttonEvent in events) buttonEvent();
			Assert.Equal(i + 1, receiver.senders.Count);
		}
	}

	[Fact]
	public void RelayObeysTargetChildrenAndEnabled() {
		GameObject go = new GameObject("Button"), target = new GameObject("Target"), child = new GameObject("Child");
		child.transform.parent = target.transform;
		Receiver targetReceiver = target.AddComponent<Receiver>(), childReceiver = child.AddComponent<Receiver>();
		Button button = go.AddComponent<Button>();
		ButtonMessage relay = go.AddComponent<ButtonMessage>();
		relay.target = target;
		relay.functionName = "Clicked";
		button.Up();
		relay.includeChildren = true;
		button.Up();
		relay.enabled = false;
		button.Up();
		// The first Up reaches only the target, the second reaches both target and child, and
		// nothing arrives once the relay is disabled. Each message carries the button's own
		// object.
		Assert.Equal(new[] { go, go }, targetReceiver.senders);
		Assert.Equal(new[] { go }, childReceiver.senders);
	}

	[Fact]
	public void InvertNormalsLeavesSharedMesh() {
		Mesh shared = new Mesh { triangles = new[] { 0, 1, 2 }, normals = new[] { Vector3.up } };
		MeshFilter filter = new GameObject("Filtered").AddComponent<MeshFilter>();
		SkinnedMeshRenderer renderer = new GameObject("Skinned").AddComponent<SkinnedMeshRenderer>();
		filter.sharedMesh = renderer.sharedMesh = shared;
		filter.gameObject.AddComponent<InvertNormals>();
		renderer.gameObject.AddComponent<InvertNormals>();
		// Both hold inverted copies with reversed winding and negated normals, while the shared
		// mesh keeps its data.
		foreach (Mesh inverted in new[] { filter.sharedMesh, renderer.sharedMesh }) {
			Assert.Equal(new[] { 0, 2, 1 }, inverted.triangles);
			Assert.Equal(new[] { -Vector3.up }, inverted.normals);
		}
		Assert.Equal(new[] { 0, 1, 2 }, shared.triangles);
		Assert.Equal(new[] { Vector3.up }, shared.normals);
	}

	[Fact]
	public void LayersAreLookedUp() {
		Assert.Equal(0, Layers.DefaultLayer);
		Assert.Equal(5, Layers.UILayer);
	}
}
