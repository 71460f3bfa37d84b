/*
 * The outcome of the last purchase; it is NONE until a purchase ends.
 */
namespace zaltanix.inapp
{
    public enum PURCHASE_RESULT
    {
        NONE,
        SUCCESS,
        CANCELED,
        FAILED
    }
}
