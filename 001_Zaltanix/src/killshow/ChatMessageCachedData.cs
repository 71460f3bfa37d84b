/*
 * Plain data holder pairing an isLocal flag with a float cell size.
 */
namespace zaltanix.killshow
{
	public class ChatMessageCachedData
	{
		public bool isLocal;
		public float cellSize;
	}
}
