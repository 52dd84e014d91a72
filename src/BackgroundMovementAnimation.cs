/*
 * Scrolls three child pieces, part_1, part_2 and part_3, leftward each frame, and wraps each one
 * back to rightBound at a random height. This scrolling runs only when the object has no Animator.
 * Fever events from EventManager multiply the per-piece speeds by feverExtra and speed up the
 * Animator when there is one. Start subscribes and OnDestroy unsubscribes, and a fever start
 * followed by its end returns the speeds to their base values.
 */
using UnityEngine;


public class BackgroundMovementAnimation : MonoBehaviour
{
    private Transform part1;
    private Transform part2;
    private Transform part3;
    
	/// <summary>
	/// Per-piece scroll speeds in local units per second, indexed in the order part_1, part_2,
	/// part_3.
	/// </summary>
	private float[] speeds = new float[]{8.0f,10f,12f};
	public float speedMax;
	public float speedMin;
	public float leftBound;
	public float rightBound;
	public float upBound;
	public float downBound;
	
	private bool movingLeft = true;
	private Animator backgroundAnimator;
	
	public float feverExtra = 2;

	void OnDestroy()
    {
    	EventManager.onFeverStart -= OnFeverStart;
		EventManager.onFeverEnd -= OnFeverEnd;
    }
    
	void OnFeverStart()
	{
		// With feverExtra 2, speeds 8, 10 and 12 become 16, 20 and 24, and OnFeverEnd divides by
		// the same factor to undo it.
		for(int i=0; i<this.speeds.Length; i++ )
			this.speeds[i] *= this.feverExtra;
		
		this.speedMax *= this.feverExtra;
		this.speedMin *= this.feverExtra;
		
		if(this.backgroundAnimator)
        	this.backgroundAnimator.speed = 6;
	}
	
	void OnFeverEnd()
	{
		for(int i=0; i<this.speeds.Length; i++ )
			this.speeds[i] /= this.feverExtra;
		
		this.speedMax /= this.feverExtra;
		this.speedMin /= this.feverExtra;
		
		if(this.backgroundAnimator)
        	this.backgroundAnimator.speed = 1;
	}

    void Awake()
    {
        part1 = transform.FindChild("part_1");
        part2 = transform.FindChild("part_2");
        part3 = transform.FindChild("part_3");
		
		this.backgroundAnimator = GetComponent<Animator>();
        
    }

    void Start()
    {
    	EventManager.onFeverStart += OnFeverStart;
		EventManager.onFeverEnd += OnFeverEnd;
    }

    void Update()
    {
       // An Animator on this object takes over the motion, so manual scrolling runs only without
       // one.
       if(!this.backgroundAnimator)
		{
			if (movingLeft == true)
			{
				speeds[0] = MoveLeft(part1, speeds[0]);
				speeds[1] = MoveLeft(part2, speeds[1]);
				speeds[2] = MoveLeft(part3, speeds[2]);
			}
			else
			{
				speeds[0] = MoveLeft(part1, speeds[0]);
				speeds[1] = MoveLeft(part2, speeds[1]);
				speeds[2] = MoveLeft(part3, speeds[2]);
			}
		}
    }

   private float MoveLeft(Transform tr, float speed)
   {
		Vector3 pos = tr.localPosition;
		pos.x -= speed * Time.deltaTime;
		// Tests the position from before this frame's step, so a piece wraps on the frame after it
		// passes leftBound, landing at rightBound at a random height between downBound and
		// upBound.
		if (tr.localPosition.x < leftBound)
		{
		 	pos.x =  rightBound;
		 	
		 	float height = UnityEngine.Random.Range(downBound,upBound);
		 	pos.y = height;
		}
		tr.localPosition = pos;
		return speed;
   }
   
	private float MoveRight(Transform tr, float speed)
	{
		Vector3 pos = tr.localPosition;
		pos.x += speed * Time.deltaTime;
		if (tr.localPosition.x > rightBound)
		{
		 	pos.x = leftBound;
		 	
		 	float height = UnityEngine.Random.Range(downBound,upBound);
		 	pos.y = height;
		 	
		 	speed = UnityEngine.Random.Range(speedMin,speedMax);
		}
		tr.localPosition = pos;
		
		return speed;
   }
}
