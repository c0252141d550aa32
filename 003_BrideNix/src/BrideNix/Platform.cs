/*
 * Platform codes sent to the server; ServerRequest.GetPlatform picks one per build target.
 */
namespace BrideNix
{
    public enum Platform
    {
        UNKNOWN = 0,
        STEAM = 1,
        ANDROID = 2,
        IOS = 3,
        WP = 4,
        DRM_FREE = 10
    }
}
