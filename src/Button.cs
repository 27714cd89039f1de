/*
 * Turns pointer-style calls into OnEnter, OnHover, OnExit, OnDown, OnPress and OnUp messages sent
 * to every script on the same object, each carrying this Button. The caller decides when each is
 * raised, and objects with no receiver are ignored. Every method is virtual and can be overridden.
 */
using UnityEngine;

public enum ButtonStates
{
	normal,
	hover,
	pressed,
}

public class Button : MonoBehaviour {
    public bool restrictUpDistanceAndTime = false;

	public virtual void Enter () {
		gameObject.SendMessage("OnEnter", this, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void Hover() {
		gameObject.SendMessage("OnHover", this, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void Exit () {
		gameObject.SendMessage("OnExit", this, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void Down () {
		gameObject.SendMessage("OnDown", this, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void Press() {
		gameObject.SendMessage("OnPress", this, SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void Up () {
		gameObject.SendMessage("OnUp", this, SendMessageOptions.DontRequireReceiver);
	}
}
