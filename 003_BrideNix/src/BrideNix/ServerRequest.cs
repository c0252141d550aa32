using System;
using UnityEngine;

namespace BrideNix
{
    [Serializable]
    public class ServerRequest
    {
        public string newsId;
        public string appId;
        public string lang;
        public int platform;
        public DateTime datetime;
        public ActionTypeOnNews action;

        public ServerRequest()
        {
            fillWithInformations();
        }

        public ServerRequest(string newsId, ActionTypeOnNews action)
        {
            this.newsId = newsId;
            this.action = action;
            fillWithInformations();
        }

        public void fillWithInformations()
        {
            appId = AppConfig.APP_ID;
            lang = Application.systemLanguage.ToString();
            datetime = System.DateTime.Now;
            platform = GetPlatform();
        }

        public string GetParamInUrl()
        {
            return "appId=" + appId + "&lang=" + lang + "&platform=" + platform;
        }

        public static int GetPlatform()
        {
            Platform platform = Platform.UNKNOWN;
#if UNITY_ANDROID
                platform = Platform.ANDROID;
#elif UNITY_IOS
                platform = Platform.IOS;
#elif UNITY_WP8
        platform = Platform.WP;
#elif UNITY_STANDALONE
                platform = Platform.STEAM;
#endif
            return platform.GetHashCode();
        }
    }
}
