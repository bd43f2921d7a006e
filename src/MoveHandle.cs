/*
 * Moves Target by the pointer's world-space motion during a drag, limited to the chosen axis. The
 * start point is recorded on begin. Each frame, Update adds the delta since the previous frame.
 */
using UnityEngine;

public class MoveHandle : Handle
{
	public bool HasToSnap = true;
	private Vector3 startPosition;
	protected override void OnEnable()
	{
		base.OnEnable();
		
	}
	
	protected override void OnEndDragAct()
	{
		base.OnEndDragAct();
		
	}
	
	protected override void OnBeginDragAct()
	{
		base.OnBeginDragAct();
		startPosition = Input.mousePosition;
		startPosition = Camera.main.ScreenToWorldPoint(startPosition);
		// Depth is zeroed so only x/y pointer motion affects the target.
		startPosition = new Vector3(startPosition.x, startPosition.y, 0);	
	}
	
	private void Update()
	{
		if (isDragging)
		{
			Vector3 endPosition = Input.mousePosition;
			endPosition = Camera.main.ScreenToWorldPoint(endPosition);
			endPosition = new Vector3(endPosition.x, endPosition.y, 0);
			
			Vector3 diffPos = endPosition-startPosition;
			float xAxis = 0;
			float yAxis = 0;
			
			if (Axis == HandleAxis.X || Axis == HandleAxis.XY)
				xAxis = 1;
			
			if (Axis == HandleAxis.Y || Axis == HandleAxis.XY)
				yAxis = 1;
			
			Vector3 newPosition = Target.transform.position + new Vector3(diffPos.x * xAxis, 
			                                                              diffPos.y * yAxis);
			Target.transform.position = newPosition;
			
			// The current point becomes the new reference, so each frame applies only its own
			// increment. For example, pointer steps of 0.3 then 0.2 move the target 0.5 in total.
			startPosition = endPosition;
			
			
		}
	}
	
}
