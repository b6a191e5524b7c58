// Builds the cross-marketing module's prefab, as its prefab file would hold it.
using Percent;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The module's object: a root with a CanvasScaler; under it the CrossMarketingManager, whose
    /// children are the ViewManager (the pictures and buttons) and the AnimationManager.
    /// </summary>
    internal static class CrossMarketingPrefab
    {
        private const float MoveDuration = 0.5f;
        private const float FadeDuration = 0.3f;

        internal static GameObject Build()
        {
            GameObject root = Scenes.Ui("PercentCrossMarketing", null, 0, 0);
            root.AddComponent<CanvasScaler>();

            // The views are made before the manager's object: Awake runs in creation order, and the
            // manager's Awake lays out the views, which needs the ViewManager's Awake first.
            GameObject views = Scenes.Ui("CrossViews", null, 0, 0);
            RawImage background = NewImage("CrossBackground", views.transform, new Color(0, 0, 0, 0), new Vector2(4000, 4000));
            RawImage title = NewImage("CrossTitle", views.transform, Transparent(), new Vector2(1000, 200));
            RawImage main = NewImage("CrossMain", views.transform, Transparent(), new Vector2(1010, 1510));
            RawImage subTitle = NewImage("CrossSubTitle", views.transform, Transparent(), new Vector2(1000, 100));
            var sub = new RawImage[4];
            for (int i = 0; i < sub.Length; i++)
            {
                sub[i] = NewImage("CrossIcon" + (i + 1), views.transform, Transparent(), new Vector2(230, 230));
            }

            // Each button sits under its own parent, which ViewManager places by mode.
            GameObject buttonGroup = Scenes.Ui("CrossButtons", views.transform, 0, 0);
            var buttons = new RawImage[2];
            string[] buttonNames = { "CrossCloseRight", "CrossCloseLeft" };
            for (int i = 0; i < buttons.Length; i++)
            {
                GameObject holder = Scenes.Ui(buttonNames[i] + "Parent", buttonGroup.transform, 0, 0);
                buttons[i] = NewImage(buttonNames[i], holder.transform, Transparent(), new Vector2(120, 120));
            }

            ViewManager viewManager = views.AddComponent<ViewManager>();
            viewManager.title = title;
            viewManager.main = main;
            viewManager.subTitle = subTitle;
            viewManager.sub = sub;
            viewManager.background = background;
            viewManager.buttons = buttons;

            // Both arrays: the seven views' moves (title, main, sub title, four icons), the
            // background's fade, then the buttons' move (played in HORIZONTAL mode only).
            RawImage[] moved = { title, main, subTitle, sub[0], sub[1], sub[2], sub[3] };
            // The hide moves hold their VERTICAL end x: a show skipped for low FPS makes the close jump
            // to these without setting them (AnimationManager.hideAnimationToEnd).
            float[] hideX = { -2610, -2610, -2610, -2225, -2482, -2738, -2995 };
            var showTweens = new PercentTween[9];
            var hideTweens = new PercentTween[9];
            for (int i = 0; i < moved.Length; i++)
            {
                showTweens[i] = NewMove(moved[i].gameObject, 0);
                hideTweens[i] = NewMove(moved[i].gameObject, hideX[i]);
            }
            showTweens[7] = NewFade(background.gameObject, new Color(0, 0, 0, 0), new Color(0, 0, 0, 0.7f));
            hideTweens[7] = NewFade(background.gameObject, new Color(0, 0, 0, 0.7f), new Color(0, 0, 0, 0));
            showTweens[8] = NewMove(buttonGroup, 0);
            hideTweens[8] = NewMove(buttonGroup, -2610);

            GameObject animations = Scenes.Ui("CrossAnimations", null, 0, 0);
            AnimationManager animationManager = animations.AddComponent<AnimationManager>();
            animationManager.viewManager = viewManager;
            animationManager.showTweens = showTweens;
            animationManager.hideTweens = hideTweens;
            animationManager.ignoreTimeScale = true;

            GameObject managerObject = Scenes.Ui("CrossMarketingManager", root.transform, 0, 0);
            views.transform.SetParent(managerObject.transform, false);
            animations.transform.SetParent(managerObject.transform, false);
            CrossMarketingManager manager = managerObject.AddComponent<CrossMarketingManager>();
            manager.mode = Mode.VERTICAL;
            manager.debug = true;
            manager.ignoreTimeScale = true;

            // The listeners that the prefab's buttons hold.
            Scenes.Listen(main.gameObject, manager.onMainImageClick);
            Scenes.Listen(sub[0].gameObject, manager.onFirstSubImageClick);
            Scenes.Listen(sub[1].gameObject, manager.onSecondSubImageClick);
            Scenes.Listen(sub[2].gameObject, manager.onThirdSubImageClick);
            Scenes.Listen(sub[3].gameObject, manager.onFourthSubImageClick);
            Scenes.Listen(buttons[0].gameObject, manager.hideAndDestroy);
            Scenes.Listen(buttons[1].gameObject, manager.hideAndDestroy);

            return root;
        }

        private static Color Transparent()
        {
            return new Color(1, 1, 1, 0);
        }

        private static RawImage NewImage(string name, Transform parent, Color color, Vector2 size)
        {
            GameObject obj = Scenes.Ui(name, parent, 0, 0);
            obj.GetComponent<RectTransform>().sizeDelta = size;
            RawImage image = obj.AddComponent<RawImage>();
            image.color = color;
            return image;
        }

        private static MoveXTween NewMove(GameObject target, float targetLocalX)
        {
            MoveXTween tween = target.AddComponent<MoveXTween>();
            tween.animCurve = AnimationCurve.Linear(0, 0, 1, 1);
            tween.duration = MoveDuration;
            tween.targetLocalX = targetLocalX;
            return tween;
        }

        private static ColorTween NewFade(GameObject target, Color fromColor, Color toColor)
        {
            ColorTween tween = target.AddComponent<ColorTween>();
            tween.animCurve = AnimationCurve.Linear(0, 0, 1, 1);
            tween.duration = FadeDuration;
            tween.fromColor = fromColor;
            tween.toColor = toColor;
            return tween;
        }
    }
}
