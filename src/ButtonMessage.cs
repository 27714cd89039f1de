/*
 * Relays one Button event, picked by trigger, to another object by calling functionName there
 * through SendMessage, passing its own GameObject as the argument. Each handler ignores events
 * while this component is disabled.
 */
using UnityEngine;

public enum ButtonEvents
{
	onEnter,
	onHover,
	onExit,
	onDown,
	onPress,
	onUp,
}

public class ButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;
	public bool includeChildren;
	public ButtonEvents trigger = ButtonEvents.onUp;


	void OnEnter ()
	{
		if (enabled && trigger == ButtonEvents.onEnter)
		{
			Send();
		}
	}


	void OnHover ()
	{
		if (enabled && trigger == ButtonEvents.onHover)
		{
			Send();
		}
	}

	
	void OnExit()
	{
		if (enabled && trigger == ButtonEvents.onExit)
		{
			Send();
		}
	}


	void OnDown ()
	{
		if (enabled && trigger == ButtonEvents.onDown)
		{
			Send();
		}
	}


	void OnPress()
	{
		if (enabled && trigger == ButtonEvents.onPress)
		{
			Send();
		}
	}


	void OnUp ()
	{
		if (enabled && trigger == ButtonEvents.onUp)
		{
			Send();
		}
	}


	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		// A missing target falls back to this object and is stored, so later sends use it too.
		if (target == null) target = gameObject;

		if (includeChildren)
		{
			// GetComponentsInChildren includes the target's own transform, so the target also
			// receives the message, but inactive children are skipped.
			Transform[] transforms = target.GetComponentsInChildren<Transform>();

			for (int i = 0, imax = transforms.Length; i < imax; ++i)
			{
				Transform t = transforms[i];
				t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
