
/*
 * Plain data holder for a skin: five string fields and an integer cost.
 */
namespace zaltanix.killshow
{
	public class SkinStaticModel
	{
		public string id;
		public string character_id;
		public string name;
		public string icon;
		public string view;
		public int cost;
	}
}
