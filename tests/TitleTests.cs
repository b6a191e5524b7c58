// Tests of the title and the run's surroundings: day and night, the hat carousel, the missions list, sound and ads.
using CodeStage.AntiCheat.ObscuredTypes;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test drives the game through Host calls, such as clicks, drags, touches, waits and sent
    /// messages, then checks scene objects, components and saved ObscuredPrefs values.
    /// </summary>
    public class TitleTests : Launch
    {
        /// <summary>
        /// True only when the named object and all its parents are active, so an object under a
        /// hidden parent counts as not shown.
        /// </summary>
        static bool Active(string name) => Host.Find(name).activeInHierarchy;

        /// <summary>
        /// Only the alpha of the sprite colour is read; the day and night checks use 0 and 1 to
        /// tell a fully faded layer from a fully shown one.
        /// </summary>
        static float Alpha(string name) => Get<SpriteRenderer>(name).color.a;

        /// <summary>The player quits (from the Game scene, this ends the tutorial), saved data is changed,
        /// and the game is reopened up to the title.</summary>
        internal static void Reopen(System.Action store)
        {
            Host.Quit();
            // The store callback runs after Quit and before Save, and Save comes before Start, so
            // the next launch reads the changed values.
            store();
            ObscuredPrefs.Save();
            Host.Start();
            ToTitle();
        }

        /// <summary>After a launch that reached the Game scene: a run against a castle with 1 HP stored
        /// (and maybe NoADS); one hit ends it.</summary>
        static void FinishRun(bool noAds = false)
        {
            Reopen(() =>
            {
                // With the castle at 1 HP, the single touch below ends the run.
                ObscuredPrefs.SetFloat("ENEMY_HP", 1f);
                // NoADS is written on every call, so a value from an earlier FinishRun never
                // carries into the next one.
                ObscuredPrefs.SetBool("NoADS", noAds);
            });
            Host.Click("StartButton");
            Host.Wait(2.1f);
            Host.Touch("AttackPosition", "ENEMY CASTLE", 0.1f);
            // GameStarted being false is the sign that the run has ended.
            Assert.False(GameManager.GameStarted);
        }

        [Fact]
        public void RunTurnsDayToNightAndBackCountingDays()
        {
            ToTitle();
            GameManager gm = GameManager.Instance;
            Transform sun = gm.SunAndMoonObjectTransform;
            Host.Click("StartButton");
            Host.Wait(10f);
            // The checks that follow treat 30 s as one phase of the cycle.
            Assert.InRange(gm.playtimeCount, 9.9f, 10.1f);
            // After 10 s the watch fill is playtimeCount / 30, about 10 / 30 ≈ 0.333.
            Assert.Equal(gm.playtimeCount / 30f, UIManager.Instance.WatchProgress.fillAmount, 4);
            // The sun's x follows 40 × (1 − t / 30) − 20, so at t = 10 it is about 6.67, checked
            // within 1.5 units.
            Assert.InRange(sun.position.x, 40f * (1 - 10f / 30f) - 20f - 1.5f, 40f * (1 - 10f / 30f) - 20f + 1.5f);
            // low starts above and high below any expected height, so the first sample replaces
            // both.
            float low = 9f, high = 0f;
            // Sampling over 150 zero-length waits catches the sun's vertical bob, which should
            // reach about 7.74–7.8 at its lowest and 8.2–8.26 at its highest.
            for (int i = 0; i < 150; i++)
            {
                Host.Wait(0f);
                low = Mathf.Min(low, sun.position.y);
                high = Mathf.Max(high, sun.position.y);
            }
            Assert.InRange(low, 7.74f, 7.8f);
            Assert.InRange(high, 8.2f, 8.26f);

            // Night 1 has begun: day layers and clouds are at alpha 0, night layers at 1, and the
            // sprite is the moon. The day text still reads "DAY 1", and the watch fill has
            // restarted near 0.
            Host.Wait(19f);
            Assert.True(gm.isNight);
            Assert.True(Active("NightWatch"));
            Assert.False(Active("DayWatch"));
            Assert.Equal(0f, Alpha("Day Sky 1"));
            Assert.Equal(0f, Alpha("Day Ground 2"));
            Assert.Equal(1f, Alpha("Night Sky 2"));
            Assert.Equal(1f, Alpha("Night Mountain"));
            Assert.Equal(0f, Alpha("Cloud 1"));
            Assert.Equal("Moon", gm.SunAndMoonObjectRender.sprite.name);
            Assert.Equal("DAY 1", UIManager.Instance.DayText.text);
            Assert.True(UIManager.Instance.WatchProgress.fillAmount < 0.1f);

            // One more 30 s phase brings back day, and the day text counts up to "DAY 2".
            Host.Wait(30f);
            Assert.False(gm.isNight);
            Assert.True(Active("DayWatch"));
            Assert.Equal(1f, Alpha("Day Sky 2"));
            Assert.Equal(0f, Alpha("Night Ground 1"));
            Assert.Equal(1f, Alpha("Cloud 3"));
            Assert.Equal("Sun", gm.SunAndMoonObjectRender.sprite.name);
            Assert.Equal("DAY 2", UIManager.Instance.DayText.text);
        }

        [Fact]
        public void ResumedRunGoesOnAtItsDayAndHalf()
        {
            // 100 s: day 1, night 1, day 2, then 10 s into night 2.
            Reopen(() => ObscuredPrefs.SetFloat("myScore", 100f));
            Host.Click("StartButton");
            GameManager gm = GameManager.Instance;
            Assert.True(gm.isNight);
            // playtimeCount holds only the 10 s into the current phase, not the full 100.
            Assert.InRange(gm.playtimeCount, 10f, 10.1f);
            Assert.Equal("DAY 2", UIManager.Instance.DayText.text);
            Assert.Equal("Moon", gm.SunAndMoonObjectRender.sprite.name);
            Assert.True(Active("NightWatch"));
            Assert.Equal(1f, Alpha("Night Sky 1"));
            // This is the same x as the sun at t = 10 in the first test: 40 × (1 − 10 / 30) − 20 ≈
            // 6.67.
            Assert.InRange(gm.SunAndMoonObjectTransform.position.x, 6.6f, 6.7f);
        }

        [Fact]
        public void CloudsDriftLeftAndWrapToTheRight()
        {
            ToTitle();
            Transform cloud = Host.Find("Cloud 2").transform;
            float x = cloud.position.x;
            Host.Wait(1f);
            // In 1 s the cloud moves left by between 0.09 and 0.51 units.
            Assert.InRange(x - cloud.position.x, 0.09f, 0.51f);
            // Just right of −20, so within 0.1 s the cloud crosses the left edge.
            cloud.position = new Vector3(-19.999f, 6.5f, 3f);
            Host.Wait(0.1f);
            // After wrapping, the cloud reappears near x = 20, keeps its y, and has its z set to 0
            // where it had been 3.
            Assert.InRange(cloud.position.x, 19.9f, 20f);
            Assert.Equal(6.5f, cloud.position.y);
            Assert.Equal(0f, cloud.position.z);
        }

        [Fact]
        public void DraggingTheGridCentresHatsAndWrapsColumns()
        {
            ToTitle();
            var scroll = Object.FindObjectOfType<ScrollColumnsManager>();
            AudioClip slide = Get<SoundManager>("SoundManager").SlideClip;
            Host.Drag("ColumnGrid", -576f);
            Host.Wait(1f);
            // With column 4 centred, hat 4 is scaled up to about 1.55–1.6 and hat 0 stays at 1.
            // Mission row 3 is highlighted, both arrows show, and Start is hidden.
            Assert.Equal(4, scroll.centerColumns.myIndex);
            Assert.Equal(1, EngineHost.PlayCount(slide));
            Assert.InRange(Host.Find("Hat 4").transform.localScale.x, 1.55f, 1.6f);
            Assert.Equal(1f, Host.Find("Hat 0").transform.localScale.x, 2);
            Assert.Equal(Color.yellow, Get<Image>("Mission Row 3").color);
            Assert.True(Active("LeftArrow") && Active("RightArrow"));
            Assert.False(Active("StartButton"));
            Assert.False(Active("Hat Purchase 1") || Active("Hat Purchase 2") || Active("Hat Purchase 3"));
            Assert.True(Active("Title Hat 0"));
            // Hat 10 (at 1152, over 400 units right of the centre at the start) wrapped to the left end.
            Assert.Equal(0f, Get<RectTransform>("Hat 10").anchoredPosition.x);

            // Column 10 is the last one: the right arrow hides, row 9 turns yellow, and row 3 goes
            // back to white.
            Host.Drag("ColumnGrid", 0f);
            Host.Wait(0.5f);
            Assert.Equal(10, scroll.centerColumns.myIndex);
            Assert.Equal(2, EngineHost.PlayCount(slide));
            // Hat 5 starts at 672 and is wrapped by the same 1152 that moved hat 10 from 1152 to
            // 0.
            Assert.Equal(672f - 1152f, Get<RectTransform>("Hat 5").anchoredPosition.x);
            Assert.True(Active("LeftArrow"));
            Assert.False(Active("RightArrow"));
            Assert.True(Active("Hat Purchase 3"));
            Assert.False(Active("StartButton"));
            Assert.Equal(Color.yellow, Get<Image>("Mission Row 9").color);
            Assert.Equal(Color.white, Get<Image>("Mission Row 3").color);

            Host.Drag("ColumnGrid", -96f);
            Host.Wait(0.5f);
            // Only column 0 shows the Start button, and there the left arrow hides.
            Assert.Equal(0, scroll.centerColumns.myIndex);
            Assert.False(Active("LeftArrow"));
            Assert.True(Active("RightArrow") && Active("StartButton"));
            Assert.False(Active("Hat Purchase 3"));
        }

        [Fact]
        public void StartKeepsOnlyAnOwnedHatAndHatTenTurnsGolden()
        {
            Reopen(() =>
            {
                ObscuredPrefs.SetBool("CharacterHatBought3", true);
                ObscuredPrefs.SetBool("CharacterHatBought10", true);
            });
            // Neither owned hat has been started with yet, so the plain title character shows.
            Assert.True(Active("Title_DorongNyong"));
            Assert.False(Active("Title_GoldDorongNyong"));
            Host.Drag("ColumnGrid", -480f);
            Host.Wait(0.5f);
            Assert.True(Active("Title Hat 3"));
            Assert.False(Active("Title Hat 0"));
            // When the centred hat is not owned, the title keeps showing the last owned hat, hat
            // 3.
            Host.Drag("ColumnGrid", -576f);
            Host.Wait(0.5f);
            Assert.True(Active("Title Hat 3"));
            Host.Send("HatCarousel", "SaveCharacterIndex");
            // Saving while an unowned hat is centred writes no CurrentHatIndex.
            Assert.False(ObscuredPrefs.HasKey("CurrentHatIndex"));
            Host.Drag("ColumnGrid", 0f);
            Host.Wait(0.5f);
            Assert.True(Active("Title Hat 10"));
            // Starting with owned hat 10 stores index 10, puts hat 10 on the hero, and switches
            // the body animator to the GOLD_Idle state.
            Host.Click("StartButton");
            Assert.Equal(10, ObscuredPrefs.GetInt("CurrentHatIndex"));
            Assert.True(Active("Hero Hat 10"));
            Animator body = Get<Animator>("Player_Body");
            Assert.Equal("GOLD_Idle", EngineHost.StateOf(body));

            Relaunch();
            ToTitle();
            // After a relaunch the stored hat 10 gives the golden title character, and the
            // carousel opens centred on column 10.
            Assert.True(Active("Title_GoldDorongNyong"));
            Assert.False(Active("Title_DorongNyong"));
            Assert.Equal(10, Object.FindObjectOfType<ScrollColumnsManager>().centerColumns.myIndex);
        }

        [Fact]
        public void MissionRowsShowTextsClearIconsAndTheCentredHatsRow()
        {
            Reopen(() =>
            {
                ObscuredPrefs.SetBool("MissionClearStats2", true);
                ObscuredPrefs.SetBool("CharacterHatBought11", true);
            });
            var list = Object.FindObjectOfType<MissionListManager>();
            Assert.Equal(11, list.MissionColumnList.Length);
            Sprite Icon(int row) => Host.Find("Mission Row " + row).transform.Find("CheckImage").GetComponent<Image>().sprite;
            string Text(int row) => Host.Find("Mission Row " + row).transform.Find("MissionInfoText").GetComponent<Text>().text;
            // The asserted day limits fit 15 minus the row number: 13 for row 2, 9 for row 6, 15
            // for row 0.
            Assert.Equal("COMPLETE BEFORE 13 DAYS", Text(2));
            Assert.Equal("COMPLETE BEFORE 9 DAYS", Text(6));
            Assert.Equal("GET IT ON  <color=#ffff00ff>1.99$</color>", Text(9));
            Assert.Equal("LIKE OUR FACEBOOK", Text(10));
            // Cleared row 2 and row 10 show CheckImages[0]; row 10 does so with
            // CharacterHatBought11 stored. Uncleared row 1 shows CheckImages[1].
            Assert.Same(list.CheckImages[0], Icon(2));
            Assert.Same(list.CheckImages[0], Icon(10));
            Assert.Same(list.CheckImages[1], Icon(1));
            // Before any drag, no row is highlighted.
            for (int i = 0; i < 11; i++)
            {
                Assert.Equal(Color.white, Get<Image>("Mission Row " + i).color);
            }
            RectTransform contents = Get<RectTransform>("MissionContents");
            Host.Drag("ColumnGrid", -192f);
            Host.Wait(0.5f);
            Assert.Equal(Color.yellow, Get<Image>("Mission Row 10").color);
            // The mission list scrolls with the highlighted row: y is 87 for row 10, 112 for row
            // 6, and 162 after the last drag.
            Assert.Equal(87f, contents.anchoredPosition.y);
            Host.Drag("ColumnGrid", -864f);
            Host.Wait(1f);
            Assert.Equal(Color.yellow, Get<Image>("Mission Row 6").color);
            Assert.Equal(112f, contents.anchoredPosition.y, 1);
            Host.Drag("ColumnGrid", -1056f);
            Host.Wait(1f);
            Assert.Equal(162f, contents.anchoredPosition.y, 1);

            // The carousel is hidden first, so only the reset call can change the rows.
            Host.Find("HatCarousel").SetActive(false);
            // Resetting with 9 clears the highlight on row 8, keeps row 10's clear icon, and keeps
            // the row texts.
            list.ResetInGameMissionColumns(9);
            Assert.Equal(Color.white, Get<Image>("Mission Row 8").color);
            Assert.Same(list.CheckImages[0], Icon(10));
            Assert.Equal("COMPLETE BEFORE 15 DAYS", Text(0));
        }

        [Fact]
        public void GameEventsPlayTheirClipsAndButtonsMuteTheSources()
        {
            ToTitle();
            SoundManager sm = Get<SoundManager>("SoundManager");
            int Played(AudioClip clip) => EngineHost.PlayCount(clip);
            AudioSource sfx = Get<AudioSource>("SoundManager"), bgm = Get<AudioSource>("BGM");
            // Each button toggles its own source: SFX mutes the SoundManager source and BGM the
            // BGM source, so SFX twice ends unmuted. Every click plays the button clip, three in
            // all.
            Host.Click("SFXButton");
            Assert.True(sfx.mute);
            Assert.False(bgm.mute);
            Host.Click("BGMButton");
            Host.Click("SFXButton");
            Assert.False(sfx.mute);
            Assert.True(bgm.mute);
            Assert.Equal(3, Played(sm.UI_ButtonClickedClip));

            Host.Drag("ColumnGrid", -288f);
            Host.Wait(0.5f);
            Host.Drag("ColumnGrid", -96f);
            Host.Wait(0.5f);
            Assert.Equal(2, Played(sm.SlideClip));
            Host.Click("StartButton");
            Assert.Equal(4, Played(sm.UI_ButtonClickedClip));
            Host.Wait(2.1f);
            Host.Touch("AttackPosition", "ENEMY CASTLE", 0.1f);
            // A castle hit plays clips[2], a bronze coin reaching the hero plays clips[0], and the
            // Power 1 upgrade plays its success clip.
            Assert.Equal(1, Played(sm.clips[2]));
            Host.Touch("Player_Hero", "Bronze Coin(Clone)", 0.05f);
            Assert.Equal(1, Played(sm.clips[0]));
            Host.Click("Power 1");
            Assert.Equal(1, Played(sm.UpgradeSuccessClip));

            FinishRun();
            // The SoundManager is fetched again because FinishRun quits and restarts the game.
            sm = Get<SoundManager>("SoundManager");
            Assert.Equal(1, Played(sm.OnCastleDestory));
            Assert.Equal(1, Played(sm.ClearMissionClip));
        }

        [Fact]
        public void OneHiddenBannerAtRunStartShownOnTriggerAndNoInterstitialWithNoAds()
        {
            ToTitle();
            Host.Send("ADManager", "SetShow");
            // At the title, SetShow loads no banner; the banner is loaded only when the run
            // starts, and it stays hidden.
            Assert.False(UM_AdManager.IsBannerLoaded(1));
            Host.Click("StartButton");
            Assert.True(UM_AdManager.IsBannerLoaded(1));
            Assert.False(UM_AdManager.IsBannerOnScreen(1));
            Host.Send("ADManager", "SetShow");
            Assert.True(UM_AdManager.IsBannerOnScreen(1));
            // Showing the banner also sets a status line ending in "banner shown".
            Assert.EndsWith("banner shown", Host.Status());
            Host.Send("ADManager", "SetHide");
            Assert.False(UM_AdManager.IsBannerOnScreen(1));
            Host.Send("ADManager", "SetHide");
            Host.Send("ADManager", "SpawnBanner");
            // A second SetHide and a SpawnBanner still load no second banner.
            Assert.False(UM_AdManager.IsBannerLoaded(2));

            FinishRun();
            // A run ending without NoADS shows one interstitial. With NoADS the count reads 0,
            // which also shows it does not carry over the restart.
            Assert.Equal(1, UM_AdManager.InterstitialsShown);
            FinishRun(true);
            Assert.Equal(0, UM_AdManager.InterstitialsShown);
        }
    }
}
