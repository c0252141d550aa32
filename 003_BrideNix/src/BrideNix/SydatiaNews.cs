/*
 * Holds the data shapes exchanged with the news server and saved on disk. These are one news item,
 * the wrapper the reply's news array is parsed into, and the record of read news ids plus the
 * first-launch flag. A news item also chooses which image URL to show and can fill itself with
 * sample content for editor testing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrideNix
{
    [Serializable]
    public class SydatiaNews
    {
        public string id;
        public DateTime created;
        public string title;
        public string text;
        public string button;
        public string link;
        public string imageUrl;
        public string largeImageUrl;
        public bool showOnlyOnce = true;

        /// <summary>
        /// Null and empty both count as missing. imageUrl wins, so an item with both URLs reports
        /// the small image.
        /// </summary>
        public string GetImageUrl()
        {
            if (imageUrl != null && !imageUrl.Equals(String.Empty))
                return imageUrl;
            if (largeImageUrl != null && !largeImageUrl.Equals(String.Empty))
                return largeImageUrl;
            return null;
        }

        public void GenerateFakeNews()
        {
            title = "Dungeon Rushers arrive sur mobile";
            text = "Dungeon Rushers is a 2D tactical RPG combining dungeon crawler and turn based fights";
            // The integer Range excludes its upper bound, so only 0, 1 or 2 come out and the
            // default branch never runs.
            int randomNumber = UnityEngine.Random.Range(0, 3);
            switch (randomNumber)
            {
                case 0:
                    // small image
                    imageUrl = "http://i.imgur.com/TIwYjQ2.png";
                    break;
                case 1:
                    // large image
                    largeImageUrl = "http://i.imgur.com/H52Riiz.png";
                    break;
                case 2:
                    largeImageUrl = null;
                    imageUrl = null;
                    break;
                default:
                    break;
            }
            button = "Télécharger";
        }
    }

    #region "response object"

    [Serializable]
    public class NewsList
    {
        public List<SydatiaNews> news;

        public NewsList()
        {
            news = new List<SydatiaNews>();
        }
    }

    /// <summary>
    /// Persisted to disk as JSON by SydatiaNewsConfig.
    /// </summary>
    public class NewsSave
    {
        public bool isFirstLaunch = true;
        public List<string> alreadyReadNews = new List<string>();
    }
    #endregion
}
