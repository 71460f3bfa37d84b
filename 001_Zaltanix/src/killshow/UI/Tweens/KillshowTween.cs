/*
 * Abstract base for the tutorial UI tweens. It shares the duration, delay and ease curve (OutQuad
 * by default), and each subclass supplies Play and Stop.
 */
using DG.Tweening;
using UnityEngine;

namespace Zaltanix.Killshow.UI.Tweens
{
    [System.Serializable]
    public abstract class KillshowTween : MonoBehaviour
    {

        [SerializeField]
        public float duration;

        [SerializeField]
        public float delay;

        [SerializeField]
        protected Ease easeCurve = Ease.OutQuad;

        public abstract void Play();

        public abstract void Stop();


    }

}
