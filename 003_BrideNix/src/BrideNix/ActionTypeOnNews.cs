/*
 * Kinds of user interaction reported to the stats endpoint with a news id.
 */
namespace BrideNix
{
    public enum ActionTypeOnNews : int
    {
        VIEW = 1,
        CLOSE = 2,
        ACTION = 3
    }
}
