/*
 * Keeps the camera's unshaken pose apart from a per-frame random shake offset, so that moves and
 * shakes combine without drift. MoveTo records a start and goal pose, and Update interpolates
 * between them over the duration, then adds fresh jitter while the shake timer lasts.
 */
using UnityEngine;

/// <summary>
/// Battle camera: shakes on a hit and moves between close-ups and the game view. It runs on real
/// time, so close-ups also work while Time.timeScale is 0.
/// </summary>
public class CameraWork : MonoBehaviour
{
	static CameraWork instance;
	public static CameraWork Instance
	{
		get { return instance; }
	}

	public Vector3 gamePosition;
	public Vector3 gameEulerAngles;
	public Vector3 closeUpOffset = new Vector3(0f, 20f, -30f);
	public float shakeTime = 0.3f;
	public float shakeAmount = 1f;

	Transform tr;
	bool moving;
	Vector3 fromPos;
	Vector3 toPos;
	Quaternion fromRot;
	Quaternion toRot;
	float moveTime;
	float moveElapsed;
	System.Action onDone;
	float shakeLeft;
	Vector3 shakeOffset;

	void Awake()
	{
		instance = this;
		tr = transform;
	}

	public void CameraShake()
	{
		// Restarts rather than extends the shake, so repeated hits last shakeTime from the last
		// call.
		shakeLeft = shakeTime;
	}

	public void CloseUpTo(Transform target, float duration, System.Action onDone)
	{
		Vector3 pos = target.position + closeUpOffset;
		// With the default offset the camera sits 20 above and 30 behind the target, looking down
		// at it.
		MoveTo(pos, Quaternion.LookRotation(target.position - pos), duration, onDone);
	}

	public void ResetCloseUp(float duration, System.Action onDone)
	{
		MoveTo(gamePosition, Quaternion.Euler(gameEulerAngles), duration, onDone);
	}

	void MoveTo(Vector3 pos, Quaternion rot, float duration, System.Action done)
	{
		fromPos = tr.position - shakeOffset;
		fromRot = tr.rotation;
		toPos = pos;
		toRot = rot;
		moveTime = duration;
		moveElapsed = 0f;
		onDone = done;
		moving = true;
	}

	void Update()
	{
		float delta = Time.unscaledDeltaTime;
		Vector3 pos = tr.position - shakeOffset;
		if (moving)
		{
			moveElapsed += delta;
			// A duration of 0 or less snaps to the goal on the next frame.
			float t = moveTime > 0f ? Mathf.Clamp01(moveElapsed / moveTime) : 1f;
			pos = Vector3.Lerp(fromPos, toPos, t);
			tr.rotation = Quaternion.Slerp(fromRot, toRot, t);
			if (t >= 1f)
			{
				// Cleared before onDone, so the callback may start another move.
				moving = false;
				if (onDone != null)
				{
					onDone();
				}
			}
		}

		shakeOffset = Vector3.zero;
		if (shakeLeft > 0f)
		{
			shakeLeft -= delta;
			shakeOffset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f) * shakeAmount;
		}
		tr.position = pos + shakeOffset;
	}
}
