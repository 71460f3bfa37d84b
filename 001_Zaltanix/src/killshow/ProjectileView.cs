/*
 * Plays a projectile's effects. Show activates it, resets its trails and particle effects and
 * starts its trail sound. The hit methods spawn a pooled hit effect and a sound at the current
 * position. Each effect or sound is skipped when its name is null or empty.
 */
using UnityEngine;

namespace zaltanix.killshow {
	public class ProjectileView : MonoBehaviour {
		public TrailRenderer[] trailRenderers;
		public ParticleSystem[] trailFx;
		[FMODUnity.EventRef]
		public string trailAudioName;
		public string hitFxName;
		public float hitFxOriginalSize;
		[FMODUnity.EventRef]
		public string hitAudioName;
		[FMODUnity.EventRef]
		public string mineExplosionAudioName;

		public void Show() {
			gameObject.SetActive(true);

			for (int i = 0; i < trailRenderers.Length; i++) {
				TrailRenderer trailRenderer = trailRenderers[i];
				// Clearing stops a pooled trail from drawing a streak from its last position.
				trailRenderer.Clear();
			}

			for (int i = 0; i < trailFx.Length; i++) {
				ParticleSystem particleSystem = trailFx[i];
				particleSystem.Clear();
				particleSystem.Play();
			}

			if (!string.IsNullOrEmpty(trailAudioName)) {
				FMODUnity.RuntimeManager.PlayOneShotAttached(trailAudioName, this.gameObject);
			}
		}

		public void Hit(float hitFxRadius = 0) {
			// Deactivating first does not affect the hit, which only reads the transform position.
			gameObject.SetActive(false);
			HitNoDisable(hitFxRadius);
		}

		public void HitNoDisable(float hitFxRadius = 0) {
			Transform cachedTransform = transform;
			Vector3 cachedPosition = cachedTransform.position;
			if (!string.IsNullOrEmpty(hitFxName)) {
				ParticleSystem hitFx = GameObjectPool.instance.getObject(hitFxName, true).GetComponent<ParticleSystem>();
				Transform hitFxTransform = hitFx.transform;
				hitFxTransform.position = cachedPosition;
				if (hitFxRadius > 0) {
					// Scales the effect so its size matches the radius: a radius of 3 with an
					// original size of 2 gives a scale of 3.
					float size = hitFxRadius * 2 / hitFxOriginalSize;
					hitFxTransform.localScale = new Vector3(size, size, size);
				} else {
					hitFxTransform.localScale = Vector3.one;
				}
				hitFx.Clear();
				hitFx.Play();
			}

			if (!string.IsNullOrEmpty(hitAudioName)) {
				FMODUnity.RuntimeManager.PlayOneShot(hitAudioName, cachedPosition);
			}

		}

		public void MineExplosion() {
			if (!string.IsNullOrEmpty(mineExplosionAudioName)) {
				Vector3 pos = transform.position;
				FMODUnity.RuntimeManager.PlayOneShot(mineExplosionAudioName, pos);
			}
		}
	}
}
