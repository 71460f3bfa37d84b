/*
 * Holds the scene objects of the gacha opening view and owns at most one chest at a time. The
 * chest is taken from GameObjectPool by name and parented under chestTransform. FreeChest returns
 * it to the pool, and Hide does that before deactivating.
 */
namespace zaltanix.killshow
{
	using UnityEngine;

    public class OpenGachaMenuCameraWidget : MonoBehaviour
    {
        public Transform   background;
        public Camera      camera;
        public Transform[] rewardTransforms;
        public GameObject[] rewardBases;
        public Transform   chestTransform;
        
        public Animator chestAnimator { get; private set; }

        public void CreateChest(string chestName)
        {
            // Any earlier chest goes back to the pool first, so only one chest is attached at a
            // time.
            FreeChest();

            chestAnimator = GameObjectPool.instance.getObject(chestName, true).GetComponent<Animator>();

            // This local shadows the field of the same name. It is the pooled chest's transform,
            // reset to sit on the anchor with unit scale and no rotation.
            var chestTransform = chestAnimator.transform;
            chestTransform.SetParent(this.chestTransform);
            chestTransform.localScale = Vector3.one;
            chestTransform.localPosition = Vector3.zero;
            chestTransform.localRotation = Quaternion.identity;
        }
        
        public void FreeChest()
        {
            if (chestAnimator == null)
                return;

            GameObjectPool.instance.unloadObject(chestAnimator.gameObject, true);
            
            chestAnimator = null;
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            FreeChest();

            gameObject.SetActive(false);
        }
    }
}
