// The host loop: starts the game and carries out the commands (wait, hold, click, touch, send, drag, quit), for the console and the tests.
using System;
using System.Collections.Generic;
using System.Globalization;
using CrossMarketingServer;
using Percent;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>What Unity's player does for the game: scenes, frames, input, physics contacts, quitting.</summary>
    internal static class Host
    {
        const float FixedStep = 0.02f;
        static MarketingServer server;
        static readonly List<GameObject[]> contacts = new List<GameObject[]>();
        static float clock, fixedClock;

        /// <summary>The cross-marketing server stand-in, started once per process.</summary>
        internal static MarketingServer Server => server;

        /// <summary>Launches the game afresh: statics as at process start, the cross-marketing server, no ads,
        /// the scenes registered, Loading (0) loaded. A test may arrange settings or scenes just before the launch.</summary>
        internal static void Start(Action arrange = null)
        {
            FreshProcess.Reset();
            contacts.Clear();
            clock = fixedClock = 0f;
            if (server == null)
            {
                server = new MarketingServer();
                server.Start();
            }
            PercentHttp.HOST = server.BaseUrl.TrimEnd('/');
            UM_AdManager.Reset();
            Scenes.Register();
            arrange?.Invoke();
            EngineHost.Launch();
        }

        /// <summary>Runs the game for s seconds.</summary>
        internal static void Wait(float s)
        {
            Run(s);
        }

        /// <summary>Holds the mouse down on the right or left half of the screen for s seconds, then releases it.</summary>
        internal static void Hold(bool right, float s)
        {
            var at = new Vector2(Screen.width * (right ? 0.75f : 0.25f), Screen.height / 2f);
            EngineHost.SetMouse(true, at);
            Run(s);
            EngineHost.SetMouse(false, at);
            Run(0f);
        }

        /// <summary>The EventSystem clicks the Button on the active object with this name.</summary>
        internal static void Click(string name)
        {
            foreach (GameObject go in EngineHost.Objects)
            {
                if (go.name != name || !go.activeInHierarchy)
                {
                    continue;
                }
                Button button = go.GetComponent<Button>();
                if (button != null && button.enabled && button.interactable)
                {
                    try
                    {
                        button.onClick.Invoke();
                    }
                    catch (Exception e)
                    {
                        // The EventSystem logs a listener's exception and goes on, as Unity's does.
                        Debug.LogException(e);
                    }
                    Run(0f);
                    return;
                }
            }
            throw new InvalidOperationException("no clickable button named " + name);
        }

        /// <summary>Physics reports that a and b touch for s seconds: enter, stay each fixed step, exit. Without
        /// s (infinity) the contact stays open through later commands until a touch of the same pair for 0 s.</summary>
        internal static void Touch(string a, string b, float s = float.PositiveInfinity)
        {
            GameObject first = Find(a), second = Find(b);
            GameObject[] pair = contacts.Find(p => p[0] == first && p[1] == second);
            if (pair == null)
            {
                pair = new[] { first, second };
                contacts.Add(pair);
                EngineHost.Contact(first, second, ContactPhase.Enter);
            }
            if (float.IsPositiveInfinity(s))
            {
                Run(0f);
                return;
            }
            Run(s);
            contacts.Remove(pair);
            if (first && second)
            {
                EngineHost.Contact(first, second, ContactPhase.Exit);
            }
        }

        /// <summary>Runs frames for s seconds (one frame at least); the open contacts stay each fixed step.</summary>
        static void Run(float s)
        {
            float end = clock + Math.Max(s, 1f / 60f) - 0.0001f;
            while (clock < end)
            {
                EngineHost.Frame();
                clock += 1f / 60f;
                while (fixedClock + FixedStep <= clock)
                {
                    fixedClock += FixedStep;
                    contacts.RemoveAll(p => !p[0] || !p[1]);
                    foreach (GameObject[] p in contacts.ToArray())
                    {
                        EngineHost.Contact(p[0], p[1], ContactPhase.Stay);
                    }
                }
            }
        }

        /// <summary>An animation event or event trigger: the message is sent to the named object.</summary>
        internal static void Send(string name, string message)
        {
            Find(name).SendMessage(message);
            Run(0f);
        }

        /// <summary>A drag moves the named RectTransform to anchored x.</summary>
        internal static void Drag(string name, float x)
        {
            var rect = (RectTransform)Find(name).transform;
            rect.anchoredPosition = new Vector2(x, rect.anchoredPosition.y);
            Run(0f);
        }

        /// <summary>The player quits.</summary>
        internal static void Quit()
        {
            EngineHost.Quit();
        }

        /// <summary>The live object with this name, active or not (active ones first).</summary>
        internal static GameObject Find(string name)
        {
            return TryFind(name) ?? throw new InvalidOperationException("no object named " + name);
        }

        /// <summary>As Find, but null when there is none.</summary>
        static GameObject TryFind(string name)
        {
            GameObject inactive = null;
            foreach (GameObject go in EngineHost.Objects)
            {
                if (go.name == name)
                {
                    if (go.activeInHierarchy)
                    {
                        return go;
                    }
                    inactive ??= go;
                }
            }
            return inactive;
        }

        /// <summary>One line of what the screen shows.</summary>
        internal static string Status()
        {
            var c = CultureInfo.InvariantCulture;
            UIManager ui = UIManager.Instance;
            if (TryFind("GameManager") == null || ui == null)
            {
                return "scene " + (TryFind("LoadingSceneManager") != null ? "Loading" : "none") + Popups(null);
            }
            GameManager gm = GameManager.Instance;
            _Castle castle = gm.currentEnemyCastle;
            string castleText = castle == null ? "none" : string.Format(c, "{0:0.#}/{1:0.#}{2}", (float)castle.Current_HP, castle.MAX_HP, castle.isGrowing ? " rising" : "");
            GameObject hero = TryFind("Player_Hero");
            Animator animator = hero.transform.Find("Player_Body").GetComponent<Animator>();
            return string.Format(c, "gold {0} | {1} | time {2} | castle {3} | hero x {4:0.00} {5} | tutorial {6}{7}",
                ui.goldText.text, ui.DayText.text, ui.timeText.text, castleText, hero.transform.position.x,
                EngineHost.StateOf(animator) ?? "-", GameManager.TutorialMode ? GameManager.tutorialSteps.ToString() : "off",
                Popups(ui));
        }

        /// <summary>The panels, pop-ups and hints that are up, and the banner.</summary>
        static string Popups(UIManager ui)
        {
            var up = new List<string>();
            if (ui != null)
            {
                if (ui.loadingPanel.activeInHierarchy) up.Add("loading");
                if (ui.titlePanel.activeInHierarchy) up.Add("title");
                if (ui.IsShown(ui.shopPanel)) up.Add(ui.IsShown(ui.petPage) ? "shop pets" : "shop upgrades");
                if (ui.shopButton.activeInHierarchy) up.Add("shop button");
                for (int i = 0; i < ui.tutorialHints.Length; i++)
                {
                    if (ui.tutorialHints[i].activeInHierarchy) up.Add("hint " + i);
                }
                GameObject record = TryFind("RecordBox");
                if (record != null && record.activeInHierarchy && record.GetComponent<RecordBox>().OnPositionX == ((RectTransform)record.transform).anchoredPosition.x) up.Add("record");
            }
            foreach (GameObject go in EngineHost.Objects)
            {
                CrossMarketingManager cross = go.GetComponent<CrossMarketingManager>();
                if (cross != null && cross.isShowing) up.Add("cross-marketing");
            }
            int banner = 0;
            while (UM_AdManager.IsBannerLoaded(banner + 1)) banner++;
            string bannerText = banner == 0 ? "none" : UM_AdManager.IsBannerOnScreen(banner) ? "shown" : "hidden";
            return " | up: " + (up.Count == 0 ? "-" : string.Join(", ", up)) + " | banner " + bannerText;
        }
    }
}
