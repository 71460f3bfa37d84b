/*
 * Sample and calculator for entities without an attack direction; position is blended without
 * clamping, so the same code also projects past the newest sample.
 */
using UnityEngine;

namespace zaltanix.killshow {
	public class NetDataNoAttackEntity : NetData {
		public float hp;
		public Vector3 position;
		public Vector3 lookDirection;
		public Vector3 moveDirection;
		public float moveSpeed;
	}

	public class NetDataNoAttackEntityCalculator : NetDataCalculator {
		public override void Interpolate(double t, NetData p1, NetData p2, NetData result) {
			double den = p2.time - p1.time;
			t -= p1.time;
			t /= den;

			NetDataNoAttackEntity rr = (NetDataNoAttackEntity)result;
			NetDataNoAttackEntity r1 = (NetDataNoAttackEntity)p1;
			NetDataNoAttackEntity r2 = (NetDataNoAttackEntity)p2;

			float ft = (float)t;
			rr.hp = Mathf.Lerp(r1.hp, r2.hp, ft);
			// Unclamped, so a fraction above 1 carries on along the line: samples at 1.0 and 1.1
			// with positions 0 and 1, read at 1.2, give 2. Health, speed and directions stay
			// clamped at p2.
			rr.position = Vector3.LerpUnclamped(r1.position, r2.position, ft);
			rr.lookDirection = Vector3.Slerp(r1.lookDirection, r2.lookDirection, ft);
			rr.moveDirection = Vector3.Slerp(r1.moveDirection, r2.moveDirection, ft);
			rr.moveSpeed = Mathf.Lerp(r1.moveSpeed, r2.moveSpeed, ft);
		}

		public override void Extrapolate(double t, NetData p1, NetData p2, NetData result) {
			Interpolate(t, p1, p2, result);
		}
	}
}
