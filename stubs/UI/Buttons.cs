// Replaces the NGUI UI kit's buttons (UIButton, EventDelegate, UIButtonMessage, UIButtonScale, UIButtonActivate): a tap is an OnClick message.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	private Callback mCallback;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public static void Execute(List<EventDelegate> list)
	{
		for (int i = 0; i < list.Count; i++)
			list[i].mCallback();
	}
}

public class UIButton : MonoBehaviour
{
	// Whether the button takes taps (in the kit a disabled button turns its collider off).
	public bool isEnabled = true;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		if (enabled && isEnabled)
			EventDelegate.Execute(onClick);
	}
}

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (enabled)
			Send();
	}

	// Sends functionName to the target (or to this object when there is none) with this object as the argument.
	public void Send()
	{
		if (string.IsNullOrEmpty(functionName))
			return;
		GameObject receiver = target != null ? target : gameObject;
		receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIButtonScale : MonoBehaviour
{
}

// A tap (or a "Send", as the back key gives) sets target active (state true) or inactive.
public class UIButtonActivate : MonoBehaviour
{
	public GameObject target;
	public bool state = true;

	void OnClick()
	{
		Send();
	}

	void Send()
	{
		NGUITools.SetActive(target, state);
	}
}
