/*
 * Drives a runner character. Update reads the arrow keys into jump and slide flags, and
 * FixedUpdate applies them as rigidbody forces: a push along -x, and steering along z from the
 * Horizontal axis. While sliding, speedFactor scales both forces. Trigger contacts with pickups
 * and the finish are reported to GameController, and touching Ground allows jumping again.
 */
using UnityEngine;
using System.Collections;

public class Baby : MonoBehaviour {

	const float animationSpeedFactor = 0.25f;

	public float forwardSpeed;
	float workingForwardSpeed;
	public float horizontalSpeed;
	float workingHorizontalSpeed;
	public float jumpForce;

	public Animation babyAnimation;

    bool jump = false;
	bool sliding = false;
	/// <summary>
	/// After a slide ends on its own, slidingExit stays false until DownArrow is released, so
	/// holding the key does not start a new slide.
	/// </summary>
	bool slidingExit = true;
	float slidingStartTime;
	float speedFactor = 1;
	public AnimationCurve slidingForwardSpeedCurve;
	public float slideDuration;

	public AudioClip pickupAudioClip;

	CapsuleCollider capsuleCollider;

	bool grounded = true;

	void Awake() {
		capsuleCollider = collider as CapsuleCollider;
	}

	void Update () {
		// Run animation speed follows forwardSpeed, e.g. forwardSpeed 1 plays it at 4x.
		babyAnimation["Run"].speed = forwardSpeed/animationSpeedFactor;

		if (Input.GetKeyDown(KeyCode.UpArrow) && grounded) {
            jump = true;
		} else if (Input.GetKey(KeyCode.DownArrow)) {
			if(!sliding && slidingExit) {
				EnterSliding();
			}

		}
		if (Input.GetKeyUp(KeyCode.DownArrow)) {
			if(sliding) {
				ExitSliding();
			}

			slidingExit = true;
		}

		if(sliding) {
			if(speedFactor > 0) {
				// The curve is sampled over normalised time: 0 at slide start and 1 after
				// slideDuration. Once it yields 0 or less, the next frame ends the slide.
				speedFactor = slidingForwardSpeedCurve.Evaluate((Time.time - slidingStartTime)/slideDuration);
			} else {
				ExitSliding();
			}
		}
	}

	void EnterSliding() {
		slidingStartTime = Time.time;
		babyAnimation.CrossFade("Slide");
		sliding = true;
		slidingExit = false;

		// Lays the capsule along x and lowers its centre by half the length of the straight part, e.g.
		// height 2 and radius 0.5 lowers it by 0.5.
		capsuleCollider.direction = 0;
		Vector3 center = capsuleCollider.center;
		center.y -= (capsuleCollider.height - capsuleCollider.radius*2)/2;
		capsuleCollider.center = center;
	}

	void ExitSliding() {
		sliding = false;
		speedFactor = 1;
		babyAnimation.CrossFade("Run");

		// Direction 1 stands the capsule upright along y again, and the centre is raised by the
		// same amount EnterSliding lowered it.
		capsuleCollider.direction = 1;
		Vector3 center = capsuleCollider.center;
		center.y += (capsuleCollider.height - capsuleCollider.radius*2)/2;
		capsuleCollider.center = center;
	}

	void FixedUpdate() {
		rigidbody.AddForce(Vector3.left * forwardSpeed * speedFactor, ForceMode.Acceleration);
		rigidbody.AddForce(Vector3.forward * Input.GetAxisRaw("Horizontal") * speedFactor * horizontalSpeed, ForceMode.Acceleration);

		if(jump) {
			jump = false;
			grounded = false;
			rigidbody.AddForce(Vector3.up * jumpForce);
			StartCoroutine(CrossFadeToAnimationAndRun("Jump", 0.5f));
		}
	}

    IEnumerator CrossFadeToAnimationAndRun(string animationClipName, float crossfadeTime) {
        
        babyAnimation.CrossFade(animationClipName);

        // Waits until crossfadeTime before the clip ends, so the fade back to Run overlaps its
        // tail.
        yield return new WaitForSeconds(babyAnimation[animationClipName].length - crossfadeTime);

        babyAnimation.CrossFade("Run");
    }

	void OnTriggerEnter(Collider triggerCollider) {
		if(triggerCollider.gameObject.tag == "Pickup") {
			GameController.Instance.PickupHit(triggerCollider.GetComponent<Pickup>().pickupType);
			Destroy(triggerCollider.gameObject);
			AudioManager.Instance.Play(pickupAudioClip);
		} else if(triggerCollider.gameObject.tag == "Finish") {
			GameController.Instance.Finished();
		}
	}

	void OnCollisionEnter(Collision collision) {
		if(collision.gameObject.tag == "Obstacle") {
		} else if(collision.gameObject.tag == "Ground") {
			grounded = true;
		}
	}
}
