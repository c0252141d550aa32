// The host's part: the prefabs that the game loads from Resources, as their prefab files would hold them.
using Helper.Animation;
using NorviVo.Template.Classic;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

static class Prefabs
{
    public static void Register()
    {
        PlayerLoop.RegisterPrefab("Templates/Classic", Template);
        PlayerLoop.RegisterPrefab("Message", Message);
        PlayerLoop.RegisterPrefab("Picture", Picture);
        PlayerLoop.RegisterPrefab("Chunk", Chunk);
        PlayerLoop.RegisterPrefab("Prefabs/Button", ChoiceButton);
        PlayerLoop.RegisterPrefab("Prefabs/InputRequired", InputRequired);
        PlayerLoop.RegisterPrefab("Prefabs/Checkpoint", Checkpoint);
        PlayerLoop.RegisterPrefab("Prefabs/WaitingValidation", () => Feedback<WaitingValidationFeedback>("Waiting"));
        PlayerLoop.RegisterPrefab("Prefabs/OtherPlayerTurn", () => Feedback<OtherPlayerTurnFeedback>("Other turn"));
        PlayerLoop.RegisterPrefab("Prefabs/BackgroundName", BackgroundName);
        PlayerLoop.RegisterPrefab("Prefabs/KinematicText", KinematicText);
        PlayerLoop.RegisterPrefab("Kinematics/Boat", Cutscene);
    }

    /// <summary>
    /// The template "Classic": background and character, the chat (flow, feedbacks and buttons at
    /// the bottom of "Content"), and the cutscene loader. The chat's messages hide while a new
    /// background is shown.
    /// </summary>
    static GameObject Template()
    {
        var root = Build.Node("Classic", null, typeof(Canvas));
        var t = root.transform;
        var background = Build.Node("Background", t, typeof(Image)).AddComponent<Background>();
        background.character = Build.Node("Character", t, typeof(Image)).AddComponent<BackgroundItem>();
        background.fade = Overlay("Fade", t);
        var scroll = Build.Node("Scroll View", t, typeof(ScrollRect));
        var content = Build.Node("Content", scroll.transform);
        ((RectTransform)content.transform).pivot = new Vector2(0.5f, 0f);
        content.AddComponent<MobileUIManager>();
        scroll.GetComponent<ScrollRect>().content = (RectTransform)content.transform;
        var flow = Build.Edge(Build.Node("Flow", content.transform, typeof(MobileFlow), typeof(CanvasGroup)), 0f, 0f);
        var hide = flow.AddComponent<CanvasFade>();
        hide.target = 0f;
        Build.Edge(Build.Node("Feedbacks", content.transform, typeof(FeedbacksContainer)), 0f, 60f);
        Build.Edge(Build.Node("Buttons", content.transform, typeof(MobileButtons)), 0f, 400f);
        background.hideEvent = scroll.AddComponent<OnOffEvent>();
        background.hideEvent.onOff.AddListener(hide.Play);
        background.hideEvent.onOn.AddListener(hide.Rewind);
        var kinematics = Build.Node("Kinematics", t).AddComponent<KinematicsLoader>();
        kinematics.transition = Overlay("Transition", kinematics.transform);
        kinematics.toDeactivate = new[] { scroll };
        return root;
    }

    /// <summary>
    /// A black screen that the fade shows when played.
    /// </summary>
    static CanvasFade Overlay(string name, Transform parent)
    {
        var overlay = Build.Node(name, parent, typeof(Image), typeof(CanvasGroup));
        overlay.GetComponent<Image>().color = Color.black;
        overlay.GetComponent<CanvasGroup>().alpha = 0f;
        return overlay.AddComponent<CanvasFade>();
    }

    static GameObject Message()
    {
        var message = Build.Node("Message", null, typeof(Image));
        Build.Add<Text>("Text", message.transform);
        return message;
    }

    static GameObject Picture()
    {
        var picture = Build.Node("Picture", null, typeof(Image));
        Build.Node("Frame", picture.transform, typeof(Image));
        return picture;
    }

    static GameObject Chunk()
    {
        var chunk = Build.Node("Chunk", null, typeof(Chunk));
        var rect = (RectTransform)chunk.transform;
        rect.anchorMin = rect.anchorMax = rect.pivot = new Vector2(0.5f, 1f);
        return chunk;
    }

    static GameObject ChoiceButton()
    {
        var button = Build.Button("Choice", null, null);
        Build.Add<Text>("Text", button.transform);
        button.gameObject.AddComponent<FictionButton>();
        return button.gameObject;
    }

    /// <summary>
    /// The tap the queue asks for; a tap plays the input sound, then goes on.
    /// </summary>
    static GameObject InputRequired()
    {
        var button = Build.Button("Input Required", null, "Tap");
        button.gameObject.AddComponent<PlayerInputButton>();
        button.onClick.AddListener(button.GetComponent<PlaySoundAction>().Execute);
        return Build.Edge(button.gameObject, 1f, 60f);
    }

    static GameObject Checkpoint()
    {
        var button = Build.Button("Checkpoint", null, "Checkpoint");
        button.gameObject.AddComponent<CheckpointButton>();
        button.gameObject.AddComponent<DeactivateOnStart>();
        button.onClick.AddListener(button.gameObject.AddComponent<LoadLastCheckpointAction>().Execute);
        return Build.Edge(button.gameObject, 1f, 60f);
    }

    static GameObject Feedback<T>(string key) where T : Component
    {
        var feedback = Build.Node(typeof(T).Name, null, typeof(T), typeof(DeactivateOnStart));
        Build.Label("Text", feedback.transform, key);
        return Build.Edge(feedback, 1f, 40f);
    }

    /// <summary>
    /// The caption of a new background: a box that fits its text, 20 on each side.
    /// </summary>
    static GameObject BackgroundName()
    {
        var root = Build.Node("Background Name", null);
        var box = Build.Edge(Build.Node("Caption", root.transform, typeof(Image)), 1f, 60f);
        ((RectTransform)box.transform).sizeDelta = new Vector2(-780f, 60f);
        ((RectTransform)Build.Add<Text>("Text", box.transform).transform).sizeDelta = new Vector2(-40f, 0f);
        box.AddComponent<NorviVo.Template.Classic.BackgroundName>();
        return root;
    }

    /// <summary>
    /// A caption box that fades in with its text.
    /// </summary>
    static GameObject KinematicText()
    {
        var root = Build.Node("Kinematic Text", null);
        var box = Build.Node("Caption", root.transform, typeof(Image), typeof(CanvasGroup));
        box.GetComponent<CanvasGroup>().alpha = 0f;
        box.AddComponent<CanvasFade>();
        Build.Add<Text>("Text", box.transform);
        root.AddComponent<NorviVo.Template.Classic.KinematicText>();
        return root;
    }

    static GameObject Cutscene()
    {
        var cutscene = Build.Node("Boat", null, typeof(Canvas), typeof(Image));
        cutscene.GetComponent<Image>().sprite = Resources.Load<Sprite>("Kinematics/Boat");
        Build.Edge(Build.Node("Graphic", Build.Node("Text", cutscene.transform).transform), 0f, 200f);
        cutscene.AddComponent<Kinematic>();
        return cutscene;
    }
}
