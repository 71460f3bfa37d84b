/*
 * Plain data bag for the end-of-battle menu: the local player model, level, experience and Elo
 * snapshots, and display flags.
 */
namespace zaltanix.killshow
{
	public class FinishBattleMenuModel
	{
		/// <summary>
		/// Player stats.
		/// </summary>

		public RoomPlayerModel localRoomPlayerModel;
		public bool thereAreFreeSlots;
		public int originalLevel;
		public int originalExperience;
		public int previousLevel;
		public int previousExperience;
		public CallBattleEnd callBattleEnd;
		public bool showResultAnimation;
		public int previousElo;
	}
}
