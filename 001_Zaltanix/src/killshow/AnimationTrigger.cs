using UnityEngine;

namespace zaltanix.killshow
{
    /// <summary>
    /// Sits on a character mesh and passes the events that its animation clips raise to the
    /// entity's AnimationController. Clear detaches it before the mesh goes back to the pool.
    /// </summary>
    public class AnimationTrigger : MonoBehaviour
    {
        public AnimationController animationController { get; set; }

        public void Clear()
        {
            animationController = null;
        }
    }
}
