/*
 * Scales Target in fixed steps from the scale it had when the drag began, based on pointer
 * displacement from the drag's start point. The z scale is kept unchanged.
 */
using UnityEngine;

public class ScaleHandle : Handle
{
	private Vector3 startPosition;
	private Vector3 originalScale = Vector3.one;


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
		originalScale = Target.localScale;		
	}
	
	private void Update()
	{
		if (isDragging)
		{
			Vector3 endPosition = Input.mousePosition;
			endPosition = Camera.main.ScreenToWorldPoint(endPosition);
			
			Vector3 diffPos = endPosition-startPosition;
			// X and Y use that axis' displacement. XY replaces it below with a signed distance.
			float diff = Axis == HandleAxis.X ? diffPos.x : Axis == HandleAxis.Y ? diffPos.y : 0;
			float xAxis = 1;
			float yAxis = 1;

			if (Axis == HandleAxis.XY){
				float sign = 1;
				float pitch = Mathf.Atan2(diffPos.y, diffPos.x) * Mathf.Rad2Deg;
				if (pitch < 0)
					pitch = 360 + pitch;
				// Drags pointing between 135 and 315 degrees shrink. For example, a displacement
				// of (1,1) is 45 degrees and gives about +1.41.
				if (pitch  > 135 && pitch < 315)
					sign = -1;
				else
					sign = 1;

				diff = Mathf.Sqrt(diffPos.x * diffPos.x + diffPos.y * diffPos.y) * sign;
				xAxis = 1;
				yAxis = 1;
			}

			xAxis = 1;
			yAxis = 1;                                

			float snapFactor = .05f;
			// The cast truncates toward zero into 0.05 steps, and each step adds 0.2 to the scale.
			// A diff of 0.12 gives 2 steps, so x and y grow by 0.4.
			int scaleSnap = (int)(diff / snapFactor); 
			Target.transform.localScale = new Vector3(
				(originalScale.x + xAxis * scaleSnap * snapFactor * 4f),
				(originalScale.y + yAxis * scaleSnap * snapFactor * 4f),
				originalScale.z);
		}
	}
}
