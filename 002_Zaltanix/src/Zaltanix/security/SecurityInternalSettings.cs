/*
 * Holds a single public string constant named KEY.
 */
namespace zaltanix.security {

	public class SecurityInternalSettings  {
		public SecurityInternalSettings () {
		}
		
		public const string KEY = "YOUR_SECURITY_KEY";
	}
}
