/*
 * Defines timestamped network samples and the calculators that blend two samples into a result
 * object in place. The base calculator does nothing. The character version interpolates between
 * samples and, past the newest one, holds the newest values.
 */
using UnityEngine;

namespace zaltanix.killshow {
	public class NetData {
		public double time;
	}

	public class NetDataCalculator {
		public virtual void Interpolate(double t, NetData p1, NetData p2, NetData result) {
		}

		public virtual void Extrapolate(double t, NetData p1, NetData p2, NetData result) {
		}
	}


	public class NetDataCharacter : NetData {
		public float hp;
		public Vector3 position;
		public Vector3 lookDirection;
		public Vector3 moveDirection;
		public float moveSpeed;
		public Vector3 attackDirection;
	}

	public class NetDataCharacterCalculator : NetDataCalculator {
		/// <summary>
		/// t is turned into a fraction between the two sample times: p1 at 10.0, p2 at 10.2 and t
		/// of 10.05 give 0.25.
		/// </summary>
		public override void Interpolate(double t, NetData p1, NetData p2, NetData result) {
			double den = p2.time - p1.time;
			t -= p1.time;
			t /= den;

			NetDataCharacter rr = (NetDataCharacter)result;
			NetDataCharacter r1 = (NetDataCharacter)p1;
			NetDataCharacter r2 = (NetDataCharacter)p2;

			float ft = (float)t;
			rr.hp = Mathf.Lerp(r1.hp, r2.hp, ft);
			rr.position = Vector3.Lerp(r1.position, r2.position, ft);
			rr.lookDirection = Vector3.Slerp(r1.lookDirection, r2.lookDirection, ft);
			rr.moveDirection = Vector3.Slerp(r1.moveDirection, r2.moveDirection, ft);
			// Speed is not blended; the later sample's value is used.
			rr.moveSpeed = r2.moveSpeed;
			rr.attackDirection = Vector3.Slerp(r1.attackDirection, r2.attackDirection, ft);
		}

		/// <summary>
		/// t and p1 are not used: the result repeats p2, so the character holds its last known
		/// state.
		/// </summary>
		public override void Extrapolate(double t, NetData p1, NetData p2, NetData result) {
			NetDataCharacter rr = (NetDataCharacter)result;
			NetDataCharacter r2 = (NetDataCharacter)p2;

			rr.hp = r2.hp;
			rr.position = r2.position;
			rr.lookDirection = r2.lookDirection;
			rr.moveDirection = r2.moveDirection;
			rr.moveSpeed = r2.moveSpeed;
			rr.attackDirection = r2.attackDirection;
		}
	}
}
