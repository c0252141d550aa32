/*
 * Two numbered button kinds, read-more and download, starting at zero.
 */
namespace BrideNix
{
    public enum ButtonType
    {
        READ_MORE = 0,
        DOWNLOAD = 1
    }
}
