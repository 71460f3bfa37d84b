/*
 * Adds no members of its own; all behavior comes from HealSmallCard.
 */
namespace zaltanix.killshow {
	public class HealMediumCard : HealSmallCard {
		public HealMediumCard() : base() {
		}
	}
}
