/*
 * Base for drag handles that follow Drag's begin and end events to track whether a drag is in
 * progress, so subclasses can act on Target.
 */
using UnityEngine;

public class Handle : MonoBehaviour
{
	public DragAndDrop Drag;
	public Transform Target;
	public HandleAxis Axis = HandleAxis.X;
	protected bool isDragging = false;
	protected virtual void OnEnable()
	{
		// Cleared on both enable and disable so a drag interrupted by deactivation does not carry
		// over.
		isDragging = false;
		Drag.OnBeginDrag += OnBeginDragAct;
		Drag.OnEndDrag += OnEndDragAct;
		
	}
	
	protected virtual void OnDisable()
	{
		isDragging = false;
		Drag.OnBeginDrag -= OnBeginDragAct;
		Drag.OnEndDrag -= OnEndDragAct;
	}
	
	protected virtual void OnEndDragAct()
	{
		isDragging = false;
	}
	
	protected virtual void OnBeginDragAct()
	{
		isDragging = true;
	}

	public virtual void Activate(bool enable){
		gameObject.SetActive (enable);
	}
	public virtual void SetTarget(Transform target){
		Target = target;
	}

	public enum HandleAxis{
		X, Y, XY	
	}
}
