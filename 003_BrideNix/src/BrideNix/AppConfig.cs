using UnityEngine;

namespace BrideNix
{
    /// <summary>
    /// Autoload static variable define in this class.
    /// </summary>
    public class AppConfig
    {
        /// <summary>
        /// Put here the AppID you can find in the dashboard under your app
        /// </summary>
        public const string APP_ID = "5";
        /// <summary>
        /// Constant; DisplayNews always hides the blur object regardless of this value.
        /// </summary>
        public const bool enableBlur = false;
        /// <summary>
        /// When false, the very first launch is recorded in the save but no news is fetched or
        /// shown.
        /// </summary>
        public static bool displayPopupAtFirstLaunch = true;
    }
}
