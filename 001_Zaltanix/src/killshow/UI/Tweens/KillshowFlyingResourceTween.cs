/*
 * Flies an object in local space from startPosition to endPosition with DOTween, using the base
 * class's duration, delay and ease. It plays an optional trail effect and an optional end effect,
 * and then reports its index through finishIndexCallback.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using UnityEngine;

namespace Zaltanix.Killshow.UI.Tweens
{
    public class KillshowFlyingResourceTween : KillshowTween
    {
        public Vector3 startPosition;

        public Vector3 endPosition;

        public ParticleSystem fx;

        public ParticleSystem endFx;

        public int index;

        public Action<int> finishIndexCallback;

        public override void Play()
        {
            if (fx != null)
            {
                fx.Play();
            }

            transform.localPosition = startPosition;
            transform.DOLocalMove(endPosition, duration).SetDelay(delay).SetEase(easeCurve);

            if (finishIndexCallback != null)
            {
                StartCoroutine(CallbackLauncher());
            }
        }

        /// <summary>
        /// Timing starts at Play and counts only duration, not delay. With duration 1 and an end
        /// effect lasting 0.4, the index is reported 1.4 s after Play.
        /// </summary>
        private IEnumerator CallbackLauncher()
        {
            yield return new WaitForSeconds(duration);
            if (endFx != null)
            {
                endFx.Play();

                yield return new WaitForSeconds(endFx.duration);
            }

            if (finishIndexCallback != null)
            {
                finishIndexCallback(index);
            }
        }

        /// <summary>
        /// Stops the trail effect and the pending callback, then snaps back to startPosition.
        /// </summary>
        public override void Stop()
        {
            if (fx != null) { fx.Stop(); }

            StopAllCoroutines();

            transform.localPosition = startPosition;
        }
    }
}
