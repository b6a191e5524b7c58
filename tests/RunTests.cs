// Tests of a run: moving, hitting the castle, coins, the finish, the tutorial, quit and resume, replay and home.
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Drives whole runs through Host input (clicks, touches, holds and timed waits) and then
    /// checks the game's state: GameManager statics, the current castle, UI texts, ObscuredPrefs
    /// and the ad and leaderboard managers. The static properties look their objects up again on
    /// every read, so they keep working after a Relaunch or a scene reload replaces the scene.
    /// StartRun leaves a tutorial run, because the first launch's run is the tutorial.
    /// StartNormalRun quits that first launch before starting, so its run has the normal 30000 HP
    /// castle. BreakCastle and Hit feed damage to whichever castle is current. Texts and Coins
    /// count only the active clones, so faded or pooled objects are left out.
    /// </summary>
    public class RunTests : Launch
    {
        /// <summary>
        /// Read anew on each use, so a test that keeps the old manager in a local (as the replay
        /// test does) can see it destroyed.
        /// </summary>
        static GameManager Gm => GameManager.Instance;
        /// <summary>
        /// Follows currentEnemyCastle on each read, so a test that must inspect a castle after it
        /// breaks copies it into a local first.
        /// </summary>
        static _Castle Castle => GameManager.Instance.currentEnemyCastle;
        static Transform Hero => Host.Find("Player_Hero").transform;
        static Rigidbody2D HeroBody => Hero.GetComponent<Rigidbody2D>();
        /// <summary>
        /// The hero's animator state name, such as "Idle", "Run" or "Attack", as the assertions
        /// compare it.
        /// </summary>
        static string HeroState => EngineHost.StateOf(Get<Animator>("Player_Body"));

        /// <summary>The title, then the start button; the castle has risen.</summary>
        static void StartRun()
        {
            ToTitle();
            Host.Click("StartButton");
            // 2.1 s is the wait after which StartTests finds the castle at rest with isGrowing
            // false, so hits land on a finished castle.
            Host.Wait(2.1f);
        }

        /// <summary>Quits the first launch in the tutorial (which ends it), relaunches and starts a normal run.</summary>
        static void StartNormalRun()
        {
            ToTitle();
            Relaunch();
            StartRun();
        }

        /// <summary>
        /// Holds the attack point against the castle for s seconds; the damage test shows a short
        /// touch deals one hit and later hits need the half-second gap.
        /// </summary>
        static void Hit(float s)
        {
            Host.Touch("AttackPosition", "ENEMY CASTLE", s);
        }

        /// <summary>The last hit: the castle is arranged to 1 HP first.</summary>
        static void BreakCastle()
        {
            // With 1 HP left, any hit deals enough to end the run: base damage is 1 and the
            // upgraded hero deals 2.
            Castle.Current_HP = 1f;
            Hit(0.05f);
        }

        /// <summary>The hero stands at home and opens the shop.</summary>
        static void OpenShop()
        {
            Host.Touch("Player_Hero", "Home");
            Host.Click("ShopButton");
        }

        /// <summary>
        /// Matches by prefix, so "-1" also counts a "-12" popup; the text sits on the popup's first
        /// child.
        /// </summary>
        static string[] Texts(string format)
        {
            return EngineHost.Objects.Where(o => o.name == "_PickCoinText(Clone)" && o.activeInHierarchy)
                .Select(o => o.transform.GetChild(0).GetComponent<TextMesh>().text).Where(t => t.StartsWith(format)).ToArray();
        }

        static GameObject[] Coins()
        {
            // Inactive coins are skipped, so a coin that has faded out drops from the count even
            // though its object still exists for reuse.
            return EngineHost.Objects.Where(o => o.name == "Bronze Coin(Clone)" && o.activeInHierarchy).ToArray();
        }

        [Fact]
        public void MoveFollowsTheScreenHalfAndStopsOnRelease()
        {
            // On the title a hold must not move the hero, which stays at its start x of -5.
            ToTitle();
            Host.Hold(true, 1f);
            Assert.Equal(-5f, Hero.position.x, 3);
            Host.Click("StartButton");
            Host.Hold(true, 1f);
            // After Start, one second of holding moves the hero about 3.5 units, which matches the
            // 3.5 speed checked below.
            Assert.InRange(Hero.position.x + 5f, 3.4f, 3.51f);
            // Releasing the hold stops the body at once rather than letting it slide.
            Assert.Equal(Vector2.zero, HeroBody.velocity);
            Assert.Equal("Idle", HeroState);
            // Held on the left, the velocity stays -v (the left-hand cap once flipped it to -v + 0.15).
            var left = new Vector2(Screen.width * 0.25f, 540);
            // A quarter of the screen width is in the left half, so this press runs the hero left.
            EngineHost.SetMouse(true, left);
            Host.Wait(0f);
            Assert.Equal("Run", HeroState);
            // Thirty frames in a row must all read exactly -3.5, the same speed as running right.
            for (int i = 0; i < 30; i++)
            {
                Host.Wait(0f);
                Assert.Equal(-3.5f, HeroBody.velocity.x);
            }
            EngineHost.SetMouse(false, left);
            Host.Wait(0f);

            // A press that begins over the UI is not taken as a run.
            EngineHost.SetMouse(true, left, overUI: true);
            Host.Wait(0f);
            Assert.Equal("Idle", HeroState);
            EngineHost.SetMouse(false, left);
            Host.Wait(0f);

            float x = Hero.position.x;
            // While OnDragging is in effect, holding does not move the hero; OnRealease, spelled
            // as the controller names it, gives movement back.
            Host.Send("PlayerController", "OnDragging");
            Host.Hold(true, 1f);
            Assert.Equal(x, Hero.position.x);
            Host.Send("PlayerController", "OnRealease");
            Host.Hold(true, 3f);
            Host.Wait(3f);
            // Three seconds after the hold ends, the camera has caught up to within half a unit of
            // the hero.
            Assert.InRange(Camera.main.transform.position.x - Hero.position.x, -0.5f, 0.5f);
            Host.Hold(true, 6f);
            Host.Wait(3f);
            // Far to the right the hero passes x = 20 while the camera stops between 9 and 10.1.
            Assert.True(Hero.position.x > 20f);
            Assert.InRange(Camera.main.transform.position.x, 9f, 10.1f);
        }

        [Fact]
        public void HittingTheCastleTakesDamageAtMostEveryHalfSecond()
        {
            StartRun();
            // The rest position is saved so the test can see the hit shake the castle and the
            // castle return afterwards.
            Vector3 rest = Castle.transform.position;
            Hit(0.05f);
            // The tutorial castle starts at 50 HP, and one hit at base damage leaves 49 and shows
            // a single "-1" popup.
            Assert.Equal(49f, (float)Castle.Current_HP);
            Assert.Single(Texts("-1"));
            Assert.Equal("Attack", HeroState);
            Assert.NotEqual(rest, Castle.transform.position);
            // This 0.4 s touch comes too soon after the last damage to deal any; the next 0.2 s
            // touch lands and brings HP to 48.
            Hit(0.4f);
            Assert.Equal(49f, (float)Castle.Current_HP);
            Hit(0.2f);
            Assert.Equal(48f, (float)Castle.Current_HP);
            // The break-point sprites are picked from the remaining HP: 48 gives stage 0, and 9
            // (below) gives stage 6.
            Assert.Equal("Castle Front 0", Castle.BrakePointFront.sprite.name);
            // The gauge fill is HP over the 50 maximum: 48 / 50 = 0.96.
            Assert.Equal(48f / 50f, UIManager.Instance.castleGage.fillAmount, 3);
            Host.Wait(1f);
            Assert.Equal(rest, Castle.transform.position);

            // HP is set to 10 so one hit leaves 9, which is 9 / 50 = 0.18 of the gauge.
            Castle.Current_HP = 10f;
            Hit(0.05f);
            Assert.Equal("Castle Front 6", Castle.BrakePointFront.sprite.name);
            Assert.Equal("Castle Back 6", Castle.BrakePointBack.sprite.name);
            Assert.Equal(9f / 50f, UIManager.Instance.castleGage.fillAmount, 3);
        }

        [Fact]
        public void HitsThrowCoinsByComboLevelAndCoinsArePickedOrFade()
        {
            StartRun();
            // Tick power is set before the hit so the number of thrown coins does not depend on
            // the shop.
            GameManager.PLAYER_TICKPOWER = 1;
            TextMesh level = Castle.levelTextMesh;
            // A 1.15 s hold reaches combo X1 and throws four coins.
            Hit(1.15f);
            Assert.Equal("X1", level.text);
            Assert.Equal(4, Coins().Length);

            Host.Touch("Player_Hero", "Bronze Coin(Clone)", 0.05f);
            // The tutorial run starts with 1000 gold, so one bronze coin gives 1001, and the gold
            // label updates with it.
            Assert.Equal(1001, (int)GameManager.Gold);
            Assert.Equal("1001", UIManager.Instance.goldText.text);
            Assert.Single(Texts("+1"));
            Assert.Equal(3, Coins().Length);

            GameObject fading = Host.Find("Bronze Coin(Clone)");
            // A coin that lands on the ground starts to fade. After 2.1 s the combo has already
            // dropped to X0 while the coin still shows, and two more seconds hide it.
            Host.Touch("Bronze Coin(Clone)", "Ground", 0.05f);
            Host.Wait(2.1f);
            Assert.Equal("X0", level.text);
            Assert.True(fading.activeSelf);
            Host.Wait(2f);
            Assert.False(fading.activeSelf);
            // The next hit reuses the hidden coin object, and its alpha must be back at 1, not
            // left at the faded value.
            Hit(0.05f);
            Assert.True(fading.activeSelf);
            Assert.Equal(1f, fading.transform.GetChild(0).GetComponent<SpriteRenderer>().color.a);

            // An 8 s hold builds the combo up to X3.
            Hit(8f);
            Assert.Equal("X3", level.text);
        }

        [Fact]
        public void BreakingTheCastleFinishesTheRunAndKeepsItsRecords()
        {
            StartNormalRun();
            // The normal run's castle has 30000 HP, against 50 in the tutorial.
            Assert.Equal(30000f, (float)Castle.Current_HP);
            // The wait makes the recorded time clearly above zero.
            Host.Wait(3f);
            _Castle castle = Castle;
            BreakCastle();
            // myScore holds the finished run's time, and the assertions below compare every record
            // to it.
            float time = GameManager.myScore;
            Assert.False(castle.IsAlive);
            Assert.False(GameManager.GameStarted);
            // On breaking, every castle piece turns dynamic, so physics takes over the pieces.
            Assert.All(castle.castlePieces, p => Assert.Equal(RigidbodyType2D.Dynamic, p.bodyType));
            Assert.Equal(new[] { time }, Gm.myBestScoreList);
            Assert.Equal(time, ObscuredPrefs.GetFloat("WorldRecord"));
            // The leaderboard takes the time in whole milliseconds: 3.25 s becomes (long)3250.
            Assert.Equal((long)(time * 1000f), SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.GetScore("leaderboard_bestrecord"));
            Assert.Equal(1, UM_AdManager.InterstitialsShown);
            Assert.Equal(1, EngineHost.PlayCount(Get<SoundManager>("SoundManager").ClearMissionClip));
            // After the finish the hero is back at -5, and holding does not move it.
            Host.Hold(true, 1f);
            Assert.Equal(-5f, Hero.position.x, 3);
            Host.Wait(5f);
            // Five seconds on, the broken castle is destroyed, which Unity's bool conversion
            // reports as false.
            Assert.False(castle);

            Relaunch();
            ToTitle();
            Assert.Equal(new[] { time }, Gm.myBestScoreList);
            // After this first normal finish, hats 0 to 7 are owned and hats 8 to 11 are not.
            Assert.Equal(Enumerable.Range(0, 12).Select(h => h <= 7), GameManager.CharacterHatBought.Select(b => (bool)b));
            // After a finished run, the next launch starts with 100 gold.
            Assert.Equal(100, (int)GameManager.Gold);
        }

        [Fact]
        public void MissionsWinHatsWithinTheirDaysOnlyOnce()
        {
            // Day 10: hats 1 to 6 (15 to 10 days), not hat 7 (9 days). A later run within the same days wins
            // none again: CheckMyMission checks and records the same mission row.
            StartNormalRun();
            // The day count is set just before the break so the mission check sees day 10.
            Gm.playTimeDayCount = 10;
            BreakCastle();
            Assert.Equal(Enumerable.Range(0, 12).Select(h => h <= 6), GameManager.CharacterHatBought.Select(b => (bool)b));
            // SetOnNewImage is raised when a hat is won in this finish; below it stays false when
            // nothing new is won.
            Assert.True(UIManager.SetOnNewImage);
            Relaunch();
            StartRun();
            Gm.playTimeDayCount = 10;
            BreakCastle();
            Assert.False(UIManager.SetOnNewImage);
            Assert.Equal(0, EngineHost.PlayCount(Get<SoundManager>("SoundManager").ClearMissionClip));
            Assert.False(GameManager.CharacterHatBought[7]);
        }

        [Fact]
        public void FinishKeepsFiveLowestTimesAndALowerWorldRecordAndSkipsAdsWithNoAds()
        {
            ToTitle();
            for (int i = 0; i < 5; i++)
            {
                // Seeds best times of 10, 20, 30, 40 and 50, which the relaunch loads.
                ObscuredPrefs.SetFloat("myBestScoreList" + i, 10f * (i + 1));
            }
            ObscuredPrefs.SetFloat("WorldRecord", 0.5f);
            ObscuredPrefs.SetBool("NoADS", true);
            Relaunch();
            StartRun();
            BreakCastle();
            float time = GameManager.myScore;
            // The new time is below all five seeds, so the list stays sorted ascending at five
            // entries and 50 drops out.
            Assert.Equal(new[] { time, 10f, 20f, 30f, 40f }, Gm.myBestScoreList);
            Assert.Equal(40f, ObscuredPrefs.GetFloat("myBestScoreList4"));
            // The stored record of 0.5 is below this run's time, so it is kept.
            Assert.Equal(0.5f, ObscuredPrefs.GetFloat("WorldRecord"));
            // The leaderboard still gets this run's time even though it does not beat the stored
            // record.
            Assert.Equal((long)(time * 1000f), SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.GetScore("leaderboard_bestrecord"));
            // With NoADS set, the finish shows no interstitial.
            Assert.Equal(0, UM_AdManager.InterstitialsShown);
        }

        [Fact]
        public void TutorialWalksStepsOneToSevenAndQuittingEndsIt()
        {
            StartRun();
            UIManager ui = UIManager.Instance;
            Assert.Equal(TutotialSteps.STEP_1, GameManager.tutorialSteps);
            Hit(0.05f);
            Assert.Equal(TutotialSteps.STEP_2, GameManager.tutorialSteps);
            Assert.True(ui.tutorialHints[1].activeSelf);
            GameObject coin = Host.Find("Bronze Coin(Clone)");
            Assert.True(coin.transform.Find("EatThisImage").gameObject.activeSelf);
            Host.Touch("Player_Hero", "Bronze Coin(Clone)", 0.05f);
            Assert.Equal(TutotialSteps.STEP_3, GameManager.tutorialSteps);
            Assert.True(ui.tutorialHints[2].activeSelf);
            Assert.False(coin.transform.Find("EatThisImage").gameObject.activeSelf);

            Host.Touch("Player_Hero", "Home");
            Assert.True(ui.tutorialHints[3].activeSelf);
            Assert.True(ui.shopButton.activeSelf);
            // GameManager reads this flag for its "go home" icon; it is set on entering home.
            Assert.True(Hero.GetComponent<_PlayerHero>().isCollWithHome);
            Host.Click("ShopButton");
            Assert.Equal(TutotialSteps.STEP_4, GameManager.tutorialSteps);
            Assert.True(ui.tutorialHints[4].activeSelf);
            Assert.False(Host.Find("Speed 1").activeSelf);
            Host.Click("Power 1");
            Assert.Equal(TutotialSteps.STEP_5, GameManager.tutorialSteps);
            Assert.True(ui.tutorialHints[5].activeSelf);
            // Power 1 raises the hero's damage from 1 to 2.
            Assert.Equal(2, Hero.GetComponent<_PlayerHero>().Damage);
            Host.Click("PetPageButton");
            Assert.Equal(TutotialSteps.STEP_6, GameManager.tutorialSteps);
            Assert.True(ui.tutorialHints[6].activeSelf);
            Assert.True(ui.IsShown(ui.petPage));
            Host.Click("Picker Buy");
            Assert.Equal(TutotialSteps.STEP_7, GameManager.tutorialSteps);
            Assert.True(ui.tutorialHints[7].activeSelf);
            // Tutorial gold: 1000, plus 1 for the picked coin, minus 200 for Power 1 and 700 for
            // the picker, leaves 101.
            Assert.Equal(1000 + 1 - 200 - 700, (int)GameManager.Gold);
            Assert.True(Host.Find("Picker Pet(Clone)").activeSelf);
            Host.Click("ShopCloseButton");
            Assert.False(ui.IsShown(ui.shopPanel));
            // A touch of zero seconds ends the contact, so the hero counts as having left home,
            // which hides the shop button and clears the flag.
            Host.Touch("Player_Hero", "Home", 0f);
            Assert.False(ui.shopButton.activeSelf);
            Assert.False(Hero.GetComponent<_PlayerHero>().isCollWithHome);

            // Quitting during the tutorial ends it, so the next run is normal: 30000 HP castle,
            // 100 gold and no hints.
            Relaunch();
            StartRun();
            Assert.False(GameManager.TutorialMode);
            Assert.Equal(30000f, (float)Castle.Current_HP);
            Assert.Equal("100", UIManager.Instance.goldText.text);
            Assert.All(UIManager.Instance.tutorialHints, h => Assert.False(h.activeSelf));
        }

        [Fact]
        public void QuitSavesALiveRunAndTheNextLaunchResumesIt()
        {
            StartNormalRun();
            // 5000 gold, less 200 for Power 1 and 700 for the picker, leaves the 4100 that the
            // resumed run must show.
            GameManager.Gold = 5000;
            OpenShop();
            Host.Click("Power 1");
            Host.Click("PetPageButton");
            Host.Click("Picker Buy");
            Host.Click("ShopCloseButton");
            Host.Touch("Player_Hero", "Home", 0f);
            // One hit at damage 2 leaves 29998 HP, which the resumed run must keep.
            Hit(0.05f);
            // Ninety seconds of play carries the run into day 2 at night.
            Host.Wait(90f);
            Assert.Equal("DAY 2", UIManager.Instance.DayText.text);
            Assert.True(Gm.isNight);

            Relaunch();
            StartRun();
            Assert.Equal("4100", UIManager.Instance.goldText.text);
            Assert.True(GameManager.PowerItemBought[0]);
            Assert.Equal(2, Hero.GetComponent<_PlayerHero>().Damage);
            Assert.Equal(1, (int)GameManager.PET_PICKER_COUNT);
            Assert.Single(EngineHost.Objects, o => o.name == "Picker Pet(Clone)" && o.activeSelf);
            // The castle comes back with its damaged HP rather than the full 30000.
            Assert.Equal(29998f, (float)Castle.Current_HP);
            Assert.Equal("DAY 2", UIManager.Instance.DayText.text);
            Assert.True(Gm.isNight);
            Assert.True(UIManager.Instance.nightWatch.activeSelf);
            Assert.InRange(Gm.playtimeCount, 4f, 6f);

            // Once the run is finished, the next launch has no saved run to resume. It starts at
            // 100 gold with no upgrades, a full castle and day 1, and 00:02 shows once StartRun's
            // 2.1 s wait has passed.
            BreakCastle();
            Relaunch();
            StartRun();
            Assert.Equal("100", UIManager.Instance.goldText.text);
            Assert.False(GameManager.PowerItemBought[0]);
            Assert.Equal(0, (int)GameManager.PET_PICKER_COUNT);
            Assert.Equal(30000f, (float)Castle.Current_HP);
            Assert.Equal("DAY 1", UIManager.Instance.DayText.text);
            Assert.Equal("00:02", UIManager.Instance.timeText.text);
        }

        [Fact]
        public void ReplayReloadsTheSceneWithAFreshRunAndTheRecordsKept()
        {
            StartNormalRun();
            GameManager.Gold = 5000;
            OpenShop();
            Host.Click("Power 1");
            BreakCastle();
            float time = GameManager.myScore;
            GameManager before = Gm;
            // Invokes the button's handler directly rather than going through Host.Click.
            Get<UnityEngine.UI.Button>("ReplayButton").onClick.Invoke();
            // The loading panel is shown at once; the scene has been reloaded by the next frame,
            // which destroys the old manager.
            Assert.True(UIManager.Instance.loadingPanel.activeSelf);
            Host.Wait(0f);
            Assert.False(before);
            Assert.True(UIManager.Instance.titlePanel.activeSelf);
            Assert.Equal("100", UIManager.Instance.goldText.text);
            Assert.False(GameManager.PowerItemBought[0]);
            // A replay keeps the best times and the hats, while gold and upgrades reset to a fresh
            // run.
            Assert.Equal(new[] { time }, Gm.myBestScoreList);
            Assert.True(GameManager.CharacterHatBought[1]);
            Host.Click("StartButton");
            // The fresh run's hero is back to base damage 1, and the castle is back to full HP.
            Assert.Equal(1, Hero.GetComponent<_PlayerHero>().Damage);
            Assert.Equal(30000f, (float)Castle.Current_HP);
            // A replay in the middle of a run: the title's clock stands still and the next run starts at 00:00.
            Host.Wait(3f);
            Host.Click("ReplayButton");
            Host.Wait(2f);
            Assert.Equal("00:00", UIManager.Instance.timeText.text);
            Host.Click("StartButton");
            Host.Wait(1.5f);
            Assert.Equal("00:01", UIManager.Instance.timeText.text);
        }

        [Fact]
        public void ReplayOnPauseEndsTheTutorialAndWipesTheRunAndGoHomeStopsTheClock()
        {
            // A tutorial run is used here, so the pause replay can also be checked to end the
            // tutorial.
            StartRun();
            OpenShop();
            Host.Click("Power 1");
            Host.Click("PauseReplayButton");
            Assert.False(GameManager.PowerItemBought[0]);
            // The power level goes back to 0 along with the bought flag.
            Assert.Equal(0, (int)GameManager.PLAYER_POWER);
            Assert.False(GameManager.TutorialMode);
            // The prefs read defaults to true, so false here means the end of the tutorial was
            // saved.
            Assert.False(ObscuredPrefs.GetBool("TutorialMode", true));
            // The Game scene reloads on its title with the wiped run; Start begins a fresh run.
            Host.Wait(2f);
            Assert.True(UIManager.Instance.titlePanel.activeSelf);
            Assert.Equal("100", UIManager.Instance.goldText.text);
            Assert.Equal("00:00", UIManager.Instance.timeText.text);
            Host.Click("StartButton");
            Host.Wait(1.5f);
            Assert.Equal("00:01", UIManager.Instance.timeText.text);
            Assert.False(UIManager.Instance.tutorialHints[0].activeSelf);

            Relaunch();
            StartRun();
            GameManager.Gold = 5000;
            OpenShop();
            Host.Click("Power 1");
            // Home keeps the run: gold stays at 5000 - 200 = 4800 and the clock text stays the
            // same.
            Host.Click("HomeButton");
            string time = UIManager.Instance.timeText.text;
            float left = GameManager.myScore;
            Host.Wait(2f);
            Assert.True(UIManager.Instance.titlePanel.activeSelf);
            Assert.Equal(time, UIManager.Instance.timeText.text);
            Assert.Equal("4800", UIManager.Instance.goldText.text);
            // Start resumes the run where Home left it, with its upgrade.
            Host.Click("StartButton");
            Host.Wait(1.5f);
            // The run time carries on from where Home left it, rising by about the 1.5 s waited.
            Assert.InRange((float)GameManager.myScore, left + 1.45f, left + 1.55f);
            Assert.True(GameManager.PowerItemBought[0]);
            Assert.Equal(2, Hero.GetComponent<_PlayerHero>().Damage);
        }

        [Fact]
        public void PickerPetWalksBothWaysAtItsSpeed()
        {
            StartNormalRun();
            GameManager.Gold = 5000;
            OpenShop();
            Host.Click("PetPageButton");
            Host.Click("Picker Buy");
            Host.Click("Picker Level 1");
            var pet = Get<_PlayerPet>("Picker Pet(Clone)");
            var body = pet.GetComponent<Rigidbody2D>();
            // Picker Level 1 gives a speed of about 2.
            Assert.InRange(pet.CurrentSpeed, 1.8f, 2.2f);
            Host.Wait(1f);
            Assert.Equal(pet.CurrentSpeed, body.velocity.x);
            // Waits up to 600 frames for the pet to turn round at its right bound.
            for (int i = 0; i < 600 && body.velocity.x > 0f; i++)
            {
                Host.Wait(0f);
            }
            Assert.True(pet.transform.position.x > 9f);
            // Back to the left at -v each frame (the left-hand cap once flipped it to -v + 0.15).
            for (int i = 0; i < 30; i++)
            {
                // Checked before each frame's wait, so the first reading is taken on the frame the
                // pet turned.
                Assert.Equal(-pet.CurrentSpeed, body.velocity.x);
                Host.Wait(0f);
            }
        }
    }
}
