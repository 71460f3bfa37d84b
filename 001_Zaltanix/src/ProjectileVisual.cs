/*
 * Moves a pooled projectile in a straight line from a start point to a target at a constant speed,
 * so that the trip takes the given flying time. An outside caller advances it through UpdateVisual
 * each frame, after Launch has cached the transform. In parabolic mode each extra object gets a
 * local offset sampled from its curves at the fraction of the trip covered. Once the distance is
 * covered, one update switches to IMPACT, and the next plays the hit through the view and returns
 * the object to the pool.
 */
using zaltanix.killshow;
using UnityEngine;
using System.Collections.Generic;

public class ProjectileVisual : MonoBehaviour {
	public enum eMode {
		FLYING,
		IMPACT
	}

	public enum TYPE_SHOOT
	{
		NORMAL,
		CURVE_PARABOLIC
	}

    [System.Serializable]
    public class CurvesProjectile
    {
        public AnimationCurve x;
        public AnimationCurve y;
        public AnimationCurve z;
    }

    [System.Serializable]
    public class ParabolicObject
    {
        public GameObject paraboleObject;
        public CurvesProjectile parabole;
    }

    public ProjectileView view;

	public bool forceTime;
	public float timeForced;

	[Header("Type Shoot")]
	public TYPE_SHOOT typeShoot;
	public int PARABOLE_MULTIPLIER = 10;

    [Header("Parabole More Objects")]
    public List<ParabolicObject> moreObjects;


	/// <summary>
	/// Units per second, set in Launch as distance over flying time: 20 units in 0.5 s gives 40.
	/// </summary>
	float _speed;
	eMode _currentMode;
	Transform _cachedTransform;
	float _currentDistance;
	float _maxDistance;

	public void Launch(Vector3 startPosition, Vector3 finalPosition, float flyingTime) {
		_cachedTransform = transform;
		if (forceTime) {
			flyingTime = timeForced;
		}
		// A zero time would make the speed infinite, so the projectile goes back to the pool
		// without being shown.
		if (flyingTime == 0f) {
			GameObjectPool.instance.unloadObject(gameObject);
			return;
		}
		_cachedTransform.position = startPosition;
		// Facing the target lets UpdateVisual move along local z only.
		_cachedTransform.LookAt(finalPosition);
		_maxDistance = Vector3.Distance(finalPosition,startPosition);
		_currentDistance = 0f;
		_speed = _maxDistance / flyingTime;
		view.Show();
		_currentMode = ProjectileVisual.eMode.FLYING;
	}

	float CalculateIndexParabole()
	{
		// Fraction of the trip already covered, 0 at launch and 1 on arrival: with max 20 and
		// current 5, (15*100)/20*0.01 is 0.75, which is inverted to 0.25. This is only called
		// while current is below max, so a zero max never reaches the division.
		float percentageDistance = ((_maxDistance - _currentDistance) * 100) / _maxDistance * 0.01f;
		float percentageInvert   = 1 - percentageDistance;
		return percentageInvert;
	}

	public ProjectileVisual.eMode GetCurrentMode() {
		return _currentMode;
	}

	public void UpdateVisual(float deltaTime) {
		switch (_currentMode) {
			case eMode.FLYING: {
				
				if (_currentDistance < _maxDistance) {
					// Clamping to the remaining distance keeps the projectile from overshooting
					// the target on a long frame.
					float deltaDistance = Mathf.Min(_speed * deltaTime, _maxDistance - _currentDistance);
					_cachedTransform.Translate(0f,0f,deltaDistance, Space.Self);
					_currentDistance += deltaDistance;	
					if (typeShoot == TYPE_SHOOT.CURVE_PARABOLIC)
					{
						float resultIndex = CalculateIndexParabole();
						if (moreObjects != null && moreObjects.Count > 0)
						{
							foreach (ParabolicObject parabolicObject in moreObjects)
							{
								// Curve values are scaled and set as local positions, so the
								// offsets follow the projectile's own facing.
								float _x = parabolicObject.parabole.x.Evaluate(resultIndex)*PARABOLE_MULTIPLIER;
								float _y = parabolicObject.parabole.y.Evaluate(resultIndex)*PARABOLE_MULTIPLIER;
								float _z = parabolicObject.parabole.z.Evaluate(resultIndex)*PARABOLE_MULTIPLIER;
								if (parabolicObject.paraboleObject != null)
								{
									parabolicObject.paraboleObject.transform.localPosition = new Vector3(_x,_y,_z);
								}
								
							}
						}
					}
				}
				else {
					// Arrival is detected one update after the last step, and the hit itself
					// happens on the update after that.
					_currentMode = ProjectileVisual.eMode.IMPACT;
				}
				break;
			}
			case eMode.IMPACT: {
				view.Hit();
				GameObjectPool.instance.unloadObject(gameObject);
				break;
			}
		}
	}

}
