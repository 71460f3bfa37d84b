/*
 * Keeps a fixed ring of 30 preallocated samples per entity. Writers take the next slot from
 * GetNextData and fill it in place. GetData reads a state a fixed latency in the past,
 * interpolating between the samples around that time, or extrapolating from the last two written
 * slots when nothing newer has arrived.
 */
using UnityEngine;
using ExitGames.Client.Photon;

namespace zaltanix.killshow {
	public class NetTimeLine<K, V> where K : NetData, new() where V : NetDataCalculator, new() {
		public int id;

		private V calculator = new V();

		public const float MAX_PREDICT_TIME = 0.5f;

		private const int CIRCULAR_BUFFER_SIZE = 30;
		private int circularPositionWrite;
		private int circularPositionRead;
		/// <summary>
		/// Counts every write since creation and is never reset; it is used only to require two
		/// samples before extrapolating.
		/// </summary>
		private int writeCount;
		private K[] circularBuffer;

		public NetTimeLine() {
			this.circularBuffer = new K[CIRCULAR_BUFFER_SIZE];
			for (int i = 0; i < CIRCULAR_BUFFER_SIZE; i++) {
				this.circularBuffer[i] = new K();
			}
		}

		private void IncRead() {
			this.circularPositionRead = (this.circularPositionRead + 1) % CIRCULAR_BUFFER_SIZE;
		}

		private void DecRead() {
			this.circularPositionRead--;
			if (this.circularPositionRead < 0) {
				this.circularPositionRead = CIRCULAR_BUFFER_SIZE - 1;
			}
		}

		public K GetNextData() {
			int temp = this.circularPositionWrite;
			this.circularPositionWrite = (this.circularPositionWrite + 1) % CIRCULAR_BUFFER_SIZE;
			// When the write index catches up with the read index, the oldest unread sample is
			// dropped, so at most 29 samples are readable.
			if (this.circularPositionWrite == this.circularPositionRead) {
				// buffer is full
				this.IncRead();
			}
			this.writeCount++;
			return this.circularBuffer[temp];
		}

		// may return null if buffer is empty
		private K ReadData() {
			if (this.circularPositionRead == this.circularPositionWrite) return null;
			return this.circularBuffer[this.circularPositionRead];
		}

		private void ReadLastsPoints(ref K p0, ref K p1) {
			int temp = this.circularPositionWrite - 1;
			if (temp < 0) {
				temp = CIRCULAR_BUFFER_SIZE - 1;
			}
			p1 = circularBuffer[temp];

			temp--;
			if (temp < 0) {
				temp = CIRCULAR_BUFFER_SIZE - 1;
			}
			p0 = circularBuffer[temp];
		}

		public bool GetData(K result, double t) {
			K tP1 = null;
			K tP2 = null;
			K tM1 = null;

			// the max supported latency is 500ms
			t -= NetworkSystem.LATENCY;


			K data = this.ReadData();
			// Fails when nothing is buffered, or when the oldest unread sample is still later than
			// the target time.
			if (data == null || data.time > t) {
				return false;
			}

			int temp = circularPositionWrite - 1;
			if (temp < 0) {
				temp = CIRCULAR_BUFFER_SIZE - 1;
			}
			var lastData = circularBuffer[temp];
			// Also fails when the newest sample is more than half a second older than the target
			// time.
			if (lastData.time + MAX_PREDICT_TIME < t) {
				return false;
			}

			K nextData;
			while ((nextData = this.ReadData()) != null) {
				if (nextData.time < t) {
					tP1 = nextData;
					this.IncRead();
					continue;
				}
				else break;
			}

			tP2 = ReadData();
			// Stepping back leaves the last sample before t readable, so the next call can use it
			// as the lower point again.
			DecRead();
			if (tP2 != null) {
				this.calculator.Interpolate(t, tP1, tP2, result);
				return true;
			}
			else {
				if (writeCount < 2) return false; // don't have enough data to extrapolate
				this.ReadLastsPoints(ref tM1, ref tP1);
				this.calculator.Extrapolate(t, tM1, tP1, result);
				return true;
			}
		}
	}
}
