using UnityEngine;

using Object = UnityEngine.Object;

public class GhostAnimation : MonoBehaviour {
    [HideInInspector]private Vector3 origin; // Original Spawn Position
    [HideInInspector]private Vector3 destination;
	private Transform tr;
	Vector3 currentPos;
	Vector3 forward;
	bool flag_flying = false;
	Bezier b;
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
		// Flight time scales with distance, so 80 units takes 1 second and 40 units takes 0.5
		// seconds.
		Fly (transform.position, distance/80f);
		currentPos = tr.position;
	}

	public void CreatePath(Vector3 o)
	{
		origin = o;
		Vector3 d = PlayerCtrl.Instance.tr.position;
		// The path ends 6 units above the ground at the player's x and z.
		d.y = 6;

		b = new Bezier();

		Vector3 ControlPoint = o;
		Vector3 ControlPoint2 = d;

		// The first control point is pushed 10 units further from x = 0, which bows the curve
		// outward.
		ControlPoint.x = ControlPoint.x > 0 ? ControlPoint.x + 10 : ControlPoint.x - 10;
		ControlPoint.z -= 5;
		ControlPoint2.x = ControlPoint.x > 0 ? d.x + 10 : d.x - 10;

		b.CreatePath (origin, ControlPoint, ControlPoint2, d);

	}

	public void Fly(Vector3 origin, float t)
	{
		flag_flying = true;
		normalizedTime = 0;
		CreatePath (origin);
		// With constant acceleration 2/t², progress is a·t²/2, reaching 1 at time t.
		acceleration = 2 / (t * t);
		speed = 0;
	}

	void Update () 
	{
		if (flag_flying)
		{
			speed += acceleration * Time.deltaTime;
			normalizedTime += speed * Time.deltaTime;

			tr.position = b.BezierPathCalculation (normalizedTime);
			forward = currentPos;
			if (forward != tr.position)
			{
				// The ghost faces its previous position, the point it just came from.
				tr.LookAt(forward);
			}
			currentPos = tr.position;
			if (normalizedTime > 1)
			{
				// The soul is credited in the frame progress passes 1, after the object is
				// scheduled for destruction.
				Destroy (this.gameObject);
				PlayerCtrl.Instance.GetSoul();
			}
		}
	}
}
