using System;
using UnityEngine;

/// <summary>
/// A finger on the hand: tapping it raises onClick with the object's name.
/// </summary>
public class ButtonCollider : MonoBehaviour {
    public event Action<string> onClick;

    private void OnMouseUpAsButton() {
        if (onClick != null) onClick(gameObject.name);
    }
}

/// <summary>
/// Raises MouseDown when the object is pressed.
/// </summary>
public class EventManager : MonoBehaviour {
    public event Action MouseDown;

    private void OnMouseDown() {
        if (MouseDown != null) MouseDown();
    }
}

/// <summary>
/// Raises OnBeginDrag on press and OnEndDrag on release.
/// </summary>
public class DragAndDrop : MonoBehaviour {
    public event Action OnBeginDrag;
    public event Action OnEndDrag;

    private void OnMouseDown() {
        if (OnBeginDrag != null) OnBeginDrag();
    }

    private void OnMouseUp() {
        if (OnEndDrag != null) OnEndDrag();
    }
}

public static class UIBlock {
    public static Action<bool> OnCanMoveMouse = a => { };
}

public static class AndroidPluginCallback {
    public static event Action<bool> OnRequastPermision;
}
