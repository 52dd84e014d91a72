/*
 * Fires a long-press once the pointer has stayed down on this UI element longer than
 * durationThreshold seconds; releasing or leaving the element cancels it. Subclasses override
 * handleLongPress to react.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LongPressEventTrigger : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
	[Tooltip("How long must pointer be down on this object to trigger a long press")]
	public float durationThreshold = 0.1f;

	private bool isPointerDown = false;
	private float timePressStarted; 

	void Update()
	{
		if (isPointerDown)
		{
            float timeHold = Time.time - timePressStarted;
			// Once past the threshold, handleLongPress runs every frame until release, each time
			// with the growing hold time.
			if (timeHold > durationThreshold)
			{
				handleLongPress(timeHold);
			}
		}
	}

    public virtual void handleLongPress(float duration) {
	}

	#region IPointerDownHandler implementation
	public void OnPointerDown(PointerEventData eventData)
	{
		timePressStarted = Time.time;
		isPointerDown = true;
	}
	#endregion


	#region IPointerUpHandler implementation
	public void OnPointerUp(PointerEventData eventData)
	{
		isPointerDown = false;
	}
	#endregion

	#region IPointerExitHandler implementation
	public void OnPointerExit(PointerEventData eventData)
	{
		isPointerDown = false;
	}
	#endregion
}
