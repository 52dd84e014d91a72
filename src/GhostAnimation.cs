/*
 * Flies a ghost from its spawn point to the player along a Bezier path, speeding up from rest,
 * then destroys it and credits the player with a soul. Start sets the duration to the distance
 * divided by 80, so 160 units take 2 seconds. Fly builds the path and resets progress, and Update
 * moves it forward each frame.
 */
using UnityEngine;

using Object = UnityEngine.Object;

public class GhostAnimation : MonoBehaviour {
    [HideInInspector]private Vector3 origin; // Original Spawn Position
    [HideInInspector]private Vector3 destination;
	private Transform tr;
	Vector3 currentPos;
	Vector3 previousPos;
	bool flying = false;
	Bezier bezierPath;
	float normalizedTime;
	float acceleration;
	float speed;

	void Awake()
	{
			tr = transform;
	}

	void Start()
	{
		Vector3 destination = PlayerCtrl.Instance.tr.position;
		float distance = (destination - transform.position).magnitude;
		Fly (transform.position, distance/80f);
		currentPos = tr.position;
	}

	public void CreatePath(Vector3 start)
	{
		origin = start;
		Vector3 end = PlayerCtrl.Instance.tr.position;
		end.y = 6;

		bezierPath = new Bezier();

		Vector3 ControlPoint = start;
		Vector3 ControlPoint2 = end;

		// The first control point moves 10 units further from x = 0 and 5 back in z, and the
		// second takes its side from that shifted point, so a start x of 3 gives 13 and moves the
		// end's x by plus 10.
		ControlPoint.x = ControlPoint.x > 0 ? ControlPoint.x + 10 : ControlPoint.x - 10;
		ControlPoint.z -= 5;
		ControlPoint2.x = ControlPoint.x > 0 ? end.x + 10 : end.x - 10;

		bezierPath.CreatePath (origin, ControlPoint, ControlPoint2, end);

	}

	public void Fly(Vector3 origin, float duration)
	{
		flying = true;
		normalizedTime = 0;
		CreatePath (origin);
		// With constant acceleration 2/duration², progress after time t is a·t²/2, reaching 1 at t = duration.
		acceleration = 2 / (duration * duration);
		speed = 0;
	}

	void Update () 
	{
		if (flying)
		{
			speed += acceleration * Time.deltaTime;
			normalizedTime += speed * Time.deltaTime;

			tr.position = bezierPath.BezierPathCalculation (normalizedTime);
			previousPos = currentPos;
			if (previousPos != tr.position)
			{
				tr.LookAt(previousPos);
			}
			currentPos = tr.position;
			if (normalizedTime > 1)
			{
				Destroy (this.gameObject);
				PlayerCtrl.Instance.GetSoul();
			}
		}
	}
}
