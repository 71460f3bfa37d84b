using UnityEngine;

namespace zaltanix.killshow
{
    /// <summary>
    /// The pooled look of a character: its animator, the actions it plays, where its HUD hangs
    /// and the renderers whose materials skills and deaths change.
    /// </summary>
    public class MeshController : MonoBehaviour
    {
        public Animator animator;
        public AnimationTrigger animationTrigger;
        public MeshActionController meshActionController;
        public Transform entityHudTransform;
        public GameObject viewContainer;
        public Renderer[] renderers;

        /// <summary>
        /// Saved by the first SetMaterial; null while the original materials are on.
        /// </summary>
        private Material[] _originalMaterials;

        public void SetOriginalMaterials()
        {
            if (_originalMaterials == null)
            {
                return;
            }
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].material = _originalMaterials[i];
            }
            _originalMaterials = null;
        }

        public void SetMaterial(Material material)
        {
            if (_originalMaterials == null)
            {
                _originalMaterials = new Material[renderers.Length];
                for (int i = 0; i < renderers.Length; i++)
                {
                    _originalMaterials[i] = renderers[i].material;
                }
            }
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].material = material;
            }
        }
    }
}
