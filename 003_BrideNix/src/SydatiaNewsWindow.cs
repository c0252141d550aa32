/*
 * Drives the news popup. On its first Start in the session it loads the saved read list, then
 * fetches news from the server, or builds sample news in the editor, and shows the first item that
 * qualifies. LoadNews downloads the item's image first when it has one. DisplayNews then fills the
 * texts and image panels, marks the item read, reports a VIEW and plays the show animation. Close
 * and ShowMore report CLOSE or ACTION and hide the window, and ShowMore also opens the item's
 * link.
 */
using BrideNix;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SydatiaNewsWindow : MonoBehaviour {

    public GameObject content;
    public GameObject blur;
    public Text titleText;
    public Text contentText;
    public GameObject imageContent;
    public Image image;
    public Image largeImage;
    public Text buttonText;

    private Sprite loadedSprite;

    private NotificationService notificationService;
    private SydatiaNews newsDisplayed;

    // Use this for initialization
    void Start () {
        // init variable
        loadedSprite = null;
        // Gives newsDisplayed a value before any news arrives, so Close and ShowMore can read its
        // id.
        newsDisplayed = new SydatiaNews();
        newsDisplayed.GenerateFakeNews();
        // The flag is static, so only the first Start in the process fetches news, and later
        // windows skip the whole block.
        if (SydatiaNewsConfig.firstTimeOnTheScene)
        {
            SydatiaNewsConfig.firstTimeOnTheScene = false;

            content.SetActive(false);

            SydatiaNewsConfig.Init();

            // Example: on a first run with displayPopupAtFirstLaunch false, the flag is saved as
            // false and nothing is shown; the next session fetches news.
            if(SydatiaNewsConfig.newsSaved.isFirstLaunch && !AppConfig.displayPopupAtFirstLaunch)
            {
                SydatiaNewsConfig.newsSaved.isFirstLaunch = false;
                SydatiaNewsConfig.Save();
                return;
            }
            
            if (SydatiaNewsConfig.enableFakeNews && Application.isEditor)
            {
                var fakeNews = new SydatiaNews();
                fakeNews.GenerateFakeNews();
                LoadNews(fakeNews);
            }
            else
            {
                notificationService = new NotificationService(new System.Action(GetNewsSuccess), new System.Action(GetNewsFailed), new ServerRequest());
                notificationService.Start(gameObject);
            }
        }
    }

    // Update is called once per frame
    void Update() {
    }

    #region "Callback"
    public void GetNewsSuccess()
    {
        if (SydatiaNewsConfig.showDebug)
            Debug.Log(notificationService.response);
        NewsList newsList = JsonUtility.FromJson<NewsList>(notificationService.response);
        foreach (var news in newsList.news)
        {
            // Example: given A (read, shown once), B (read, repeatable) and C (unread), B is shown
            // because the loop stops at the first match.
            if (!SydatiaNewsConfig.newsSaved.alreadyReadNews.Contains(news.id) || !news.showOnlyOnce)
            {
                if(SydatiaNewsConfig.showDebug)
                    Debug.Log("we didn't read the news : " + news.id);
                LoadNews(news);
                return;
            }
            
        }
    }

    public void GetNewsFailed()
    {
        if (SydatiaNewsConfig.showDebug)
            Debug.LogError("Can't get notification with AppId : " + AppConfig.APP_ID + ". Please contact support@news-service.example if you need help");
    }
    #endregion

    public void LoadNews(SydatiaNews news)
    {
        newsDisplayed = news;
        if (news.GetImageUrl() != null)
        {
            StartCoroutine(preloadImageAndLoadNews(news.GetImageUrl()));
            return;
        }
        DisplayNews();
    }

    IEnumerator preloadImageAndLoadNews(string imageUrl)
    {
        WWW www = new WWW(imageUrl);
        yield return www;
        // The sprite covers the whole downloaded texture, with its pivot at the bottom-left
        // corner.
        loadedSprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));

        DisplayNews();
    }

	private void DisplayNews()
    {
        blur.SetActive(false);
        content.SetActive(true);
        // Each display appends the id and rewrites the save, so a repeatable item adds its id
        // again every time it appears.
        SydatiaNewsConfig.AddNewsAsRead(newsDisplayed.id);
        titleText.text = newsDisplayed.title;
        contentText.text = newsDisplayed.text;

        ServerRequest serverRequest = new ServerRequest(newsDisplayed.id, ActionTypeOnNews.VIEW);
        StatsService statsService = new StatsService(new System.Action(StatsSavedSuccess), null, serverRequest);
        statsService.Start(gameObject);
		// isPhone means a mobile build with a screen diagonal of at most 6.5 inches.
		if (SydatiaNewsConfig.isPhone ()) {
			GetComponent<Animator> ().SetTrigger ("showMobile");
		} else {
			GetComponent<Animator> ().SetTrigger ("show");
		}
			
		bool imageUrlPresent = false;
		imageUrlPresent = (newsDisplayed.imageUrl != null && !String.Empty.Equals(newsDisplayed.imageUrl));
		imageContent.SetActive(imageUrlPresent);
        largeImage.gameObject.SetActive(newsDisplayed.largeImageUrl != null && !String.Empty.Equals(newsDisplayed.largeImageUrl));
        // Only one sprite is loaded, from the URL GetImageUrl chose. If both URLs are set, that is
        // the small image, yet it fills both panels.
        if (newsDisplayed.imageUrl != null && !newsDisplayed.imageUrl.Equals(String.Empty))
        {
            image.sprite = loadedSprite;
        }
        if (newsDisplayed.largeImageUrl != null && !newsDisplayed.largeImageUrl.Equals(String.Empty))
        {
            // A large image stands alone: the title and body text are cleared.
            largeImage.sprite = loadedSprite;
            titleText.text = String.Empty;
            contentText.text = String.Empty;
        }
            
        buttonText.text = newsDisplayed.button;
    }

    public void Close()
    {
        ServerRequest serverRequest = new ServerRequest(newsDisplayed.id, ActionTypeOnNews.CLOSE);
        StatsService statsService = new StatsService(new System.Action(StatsSavedSuccess), null, serverRequest);
        statsService.Start(gameObject);
        gameObject.SetActive(false);
    }

    public void ShowMore()
    {
        ServerRequest serverRequest = new ServerRequest(newsDisplayed.id, ActionTypeOnNews.ACTION);
        StatsService statsService = new StatsService(new System.Action(StatsSavedSuccess), null, serverRequest);
        statsService.Start(gameObject);
        Application.OpenURL(newsDisplayed.link);
        gameObject.SetActive(false);
    }

    public void StatsSavedSuccess()
    {
        if (SydatiaNewsConfig.showDebug)
            Debug.Log("stat saved with success");
    }
}
