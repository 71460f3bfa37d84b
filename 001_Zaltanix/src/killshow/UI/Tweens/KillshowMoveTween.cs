/*
 * Moves an object in local space from startPosition to endPosition with DOTween, optionally
 * looping back and forth. In ping-pong mode, Play and PlayReverse alternate through LaunchReverse,
 * and the playing flag tells it which leg just ended. This cycle repeats until Stop is called.
 */
using System.Collections;
using System.Collections.Generic;
using Zaltanix.Killshow.UI.Tweens;
using DG.Tweening;
using UnityEngine;

namespace Zaltanix.Killshow.UI.Tweens
{
    public class KillshowMoveTween : KillshowTween
    {
        
        private Vector3 startPosition;

        public Vector3 endPosition;

        public Transform endTransform;

        public bool useEndTransform;

        public ParticleSystem fxSelect;

        public System.Action finishCallback;

        public bool usePingPong;

        private bool playing;

        /// <summary>
        /// When useEndTransform is set, endPosition is read once from endTransform's position, so
        /// later moves of that transform are not followed.
        /// </summary>
        private void Awake()
        {
            if(useEndTransform)
            {
                endPosition = endTransform.position;
            }
        }

        /// <summary>
        /// In ping-pong mode, each forward leg comes through Play again, so finishCallback fires
        /// once per forward leg.
        /// </summary>
        public override void Play()
        {
            playing = true;

            transform.localPosition = startPosition;
            transform.DOLocalMove(endPosition, duration).SetDelay(delay).SetEase(easeCurve);

            if (finishCallback != null)
            {
                StartCoroutine(CallbackLauncher());
            }

            if(usePingPong)
            {
                StartCoroutine(LaunchReverse());
            }
        }

        private IEnumerator CallbackLauncher()
        {
            yield return new WaitForSeconds(duration);

            if (finishCallback != null)
            {
                finishCallback();
            }
        }

        /// <summary>
        /// Runs after duration + delay. If the forward leg just ended, it plays fxSelect and
        /// reverses. If the reverse leg just ended, it starts a new forward leg.
        /// </summary>
        private IEnumerator LaunchReverse()
        {
            yield return new WaitForSeconds(duration + delay);

            if (playing)
            {
                if (fxSelect != null)
                {
                    fxSelect.Play();
                }

                PlayReverse();
            }
            else
            {
                Play();
            }
        }

        /// <summary>
        /// Kills the running tween and any pending callbacks, then resets to startPosition.
        /// </summary>
        public override void Stop()
        {
            StopAllCoroutines();

            transform.DOKill();
            transform.localPosition = startPosition;
        }



        /// <summary>
        /// Tweens back to startPosition. With _pingpong true, which is the default, it schedules
        /// LaunchReverse to start the next forward leg.
        /// </summary>
        public void PlayReverse(bool _pingpong = true)
        {

            playing = false;

            transform.localPosition = endPosition;
            transform.DOLocalMove(startPosition, duration).SetDelay(delay).SetEase(easeCurve);

            if (_pingpong)
            {
                StartCoroutine(LaunchReverse());
            }
        }
    }
}
