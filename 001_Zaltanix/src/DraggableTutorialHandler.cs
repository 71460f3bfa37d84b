/*
 * Forwards a draggable click to one stored callback, which Clear removes; with no callback set,
 * OnDraggableClick does nothing.
 */
using System;

public class DraggableTutorialHandler : UnityEngine.MonoBehaviour
{
   public global::zaltanix.killshow.actions.TYPE_DRAGGABLE_TUTORIAL type;

   public Action onDraggableClickCallback;

   public void Clear()
   {
      onDraggableClickCallback = null;
   }

   public void OnDraggableClick()
   {
      if (onDraggableClickCallback != null)
      {
         onDraggableClickCallback();
      }
   }
}
