// The host's part: the news pop-up of the menu scene (SydatiaNewsWindow), as the scene file would hold
// it. Its content stays hidden until a news is shown.
using UnityEngine;
using UnityEngine.UI;
using Ui = Build;

static class News
{
    public static void Build(Transform canvas)
    {
        var root = Ui.Node("SydatiaNews", canvas, typeof(Animator));
        var window = root.AddComponent<SydatiaNewsWindow>();
        window.blur = Ui.Node("Blur", root.transform);
        window.blur.SetActive(false);
        window.content = Ui.Node("Content", root.transform);
        window.titleText = Ui.Add<Text>("Title", window.content.transform);
        window.contentText = Ui.Add<Text>("Text", window.content.transform);
        window.imageContent = Ui.Node("ImageContent", window.content.transform);
        window.image = Ui.Add<Image>("Image", window.imageContent.transform);
        window.largeImage = Ui.Add<Image>("LargeImage", window.content.transform);
        var close = Ui.Button("Close", window.content.transform, null, window.Close);
        Ui.Add<Text>("Text", close.transform).text = "Close";
        var more = Ui.Button("ShowMore", window.content.transform, null, window.ShowMore);
        window.buttonText = Ui.Add<Text>("Text", more.transform);
        window.content.SetActive(false);
    }
}
