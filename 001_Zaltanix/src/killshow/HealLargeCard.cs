/*
 * Adds no members of its own; all behavior comes from HealSmallCard.
 */
namespace zaltanix.killshow {
	public class HealLargeCard : HealSmallCard {
		public HealLargeCard() : base() {
		}
	}
}
