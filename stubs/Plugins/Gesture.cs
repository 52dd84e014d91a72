// Stand-in for the Input.Touches plugin's Gesture events: raised each frame from the engine stand-in's pointer
// (touch down on the press frame, touch on each later held frame, touch up on the release frame).
using UnityEngine;
using UnityHost;

public static class Gesture
{
	public delegate void TouchDownHandler(Vector2 pos);
	public delegate void TouchHandler(Vector2 pos);
	public delegate void TouchUpHandler(Vector2 pos);

	static TouchDownHandler touchDown;
	static TouchHandler touch;
	static TouchUpHandler touchUp;

	public static event TouchDownHandler onTouchDownE
	{
		add { Hook(); touchDown += value; }
		remove { touchDown -= value; }
	}

	public static event TouchHandler onTouchE
	{
		add { Hook(); touch += value; }
		remove { touch -= value; }
	}

	public static event TouchUpHandler onTouchUpE
	{
		add { Hook(); touchUp += value; }
		remove { touchUp -= value; }
	}

	// Re-subscribing keeps exactly one hook even if the host was reset in between.
	static void Hook()
	{
		Host.BeforeUpdate -= Detect;
		Host.BeforeUpdate += Detect;
	}

	static void Detect()
	{
		Vector2 pos = Input.mousePosition;
		if (Input.GetMouseButtonDown(0))
		{
			if (touchDown != null) touchDown(pos);
		}
		else if (Input.GetMouseButton(0))
		{
			if (touch != null) touch(pos);
		}
		else if (Input.GetMouseButtonUp(0))
		{
			if (touchUp != null) touchUp(pos);
		}
	}
}
