/*
 * Loading screen subtype adding nothing; it keeps its base behaviour.
 */
using zaltanix.corebase;

namespace zaltanix.killshow
{
	public class EmptyLoadingScreen : LoadingScreen
	{

	}
}
