// Tests of the shop and the pets: upgrades, locks, buying and upgrading pets, and the pets at work.
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests the shop by clicking its columns and then reading gold, GameManager levels, the hero's
    /// stats and the spawned pet clones. Most tests first end the tutorial by quitting the first
    /// launch (ToNormalTitle), because the tutorial shows only a few columns. StartRun sets gold
    /// after the start wait, so each purchase works from a known amount. Column slots
    /// (PurchasedColumnList) and PrimePlayer are set before StartRun or a Relaunch, and they decide
    /// which columns are locked. Relaunch checks that purchases and pets survive into the next
    /// launch.
    /// </summary>
    public class ShopTests : Launch
    {
        /// <summary>Ends the tutorial (a quit in it ends it for good) and waits on the title of a normal launch.</summary>
        static void ToNormalTitle()
        {
            ToTitle();
            Relaunch();
            ToTitle();
        }

        /// <summary>Starts the run from the title, then gives this much gold.</summary>
        static void StartRun(int gold)
        {
            Host.Click("StartButton");
            Host.Wait(2.1f);
            // Set after the start, so this amount replaces the launch's own starting gold.
            GameManager.Gold = gold;
        }

        /// <summary>The hero stays at home and the shop opens, on its pet page if asked.</summary>
        static void OpenShop(bool pets = false)
        {
            Host.Touch("Player_Hero", "Home");
            Host.Click("ShopButton");
            if (pets)
            {
                Host.Click("PetPageButton");
            }
        }

        static string CostText(string column)
        {
            return Host.Find(column).transform.Find("Cost Text").GetComponent<Text>().text;
        }

        static bool Locked(string column)
        {
            // A column counts as locked while its lock image is enabled.
            return Get<ShopColumn>(column).LockImage.enabled;
        }

        static bool Clickable(string column)
        {
            // Reads the button component's enabled flag, which the shop turns off for a column
            // that cannot be bought.
            return Get<Button>(column).enabled;
        }

        static GameObject[] Live(string name)
        {
            return EngineHost.Objects.Where(o => o.name == name && o.activeInHierarchy).ToArray();
        }

        static _PlayerHero Hero => Get<_PlayerHero>("Player_Hero");

        [Fact]
        public void PowerUpgradeBoughtWithItsButtonArmsHero()
        {
            ToNormalTitle();
            StartRun(1000);
            OpenShop();

            Host.Click("Power 2");
            // Power 2 costs 600: 1000 - 600 = 400.
            Assert.Equal(400, (int)GameManager.Gold);
            Assert.Equal("400", UIManager.Instance.goldText.text);
            Assert.Equal("SOLD OUT", CostText("Power 2"));
            // Buying a higher tier empties the lower tier's cost text and disables it.
            Assert.Equal("", CostText("Power 1"));
            Assert.False(Clickable("Power 1"));
            Assert.Equal(2, (int)GameManager.PLAYER_POWER);
            // Damage is power level plus one: level 2 gives 3, level 1 gives 2 and level 0 gives
            // 1.
            Assert.Equal(3, Hero.Damage);
            // Only the weapon for the bought tier is shown.
            Assert.True(Hero.myWeapons[2].gameObject.activeSelf);
            Assert.False(Hero.myWeapons[0].gameObject.activeSelf);
        }

        [Fact]
        public void UpgradesApplyTheirStatsOnlyWhenAffordableAndRelaunchKeepsThem()
        {
            ToNormalTitle();
            // Slot 0 is set so that Time 1, which is locked without it, can be bought.
            GameManager.PurchasedColumnList[0] = true;
            StartRun(1450);
            OpenShop();
            // Speed 3 can be clicked while 1450 covers it, and stops being clickable once Power 2
            // has spent 600 of it.
            Assert.True(Clickable("Speed 3"));
            // Power 3 costs more than the 1450 on hand, so Host refuses the click.
            Assert.Throws<InvalidOperationException>(() => Host.Click("Power 3"));

            Host.Click("Power 2");
            Assert.False(Clickable("Speed 3"));
            Host.Click("Speed 1");
            Host.Click("Tick 1");
            Host.Click("Time 1");
            // Power 2, Speed 1, Tick 1 and Time 1 together spend exactly the 1450.
            Assert.Equal(0, (int)GameManager.Gold);
            Assert.Equal(10, (int)GameManager.PLAYER_SPEED);
            // Speed level 10 moves the hero at 4 units per second and shows car 1.
            Assert.Equal(4f, Hero.CurrentSpeed, 3);
            Assert.True(Hero.myCars[1].gameObject.activeSelf);
            Assert.Equal(1, (int)GameManager.PLAYER_TICKPOWER);
            Assert.Equal(1, (int)GameManager.PLAYER_COIN_DELAY);
            Assert.Throws<InvalidOperationException>(() => Host.Click("Speed 2"));
            // The refused click leaves gold at 0 instead of taking it below zero.
            Assert.Equal(0, (int)GameManager.Gold);

            Relaunch();
            ToTitle();
            // No gold is given, so anything shown after the relaunch comes from the saved
            // purchases.
            StartRun(0);
            foreach (string column in new[] { "Power 2", "Speed 1", "Tick 1", "Time 1" })
            {
                Assert.Equal("SOLD OUT", CostText(column));
            }
            Assert.Equal("", CostText("Power 1"));
            Assert.Equal(3, Hero.Damage);
            Assert.Equal(4f, Hero.CurrentSpeed, 3);
            Assert.Equal(1, (int)GameManager.PLAYER_TICKPOWER);
            Assert.Equal(1, (int)GameManager.PLAYER_COIN_DELAY);
        }

        [Fact]
        public void HintOverHomeShowsWhileSomethingAffordableAndHomeOffScreen()
        {
            ToNormalTitle();
            StartRun(1000);
            GameObject hint = GameManager.Instance.ExclamationIcon.gameObject;
            Host.Wait(1.1f);
            // Near home at the start the hint stays hidden, even with 1000 gold.
            Assert.False(hint.activeSelf);

            // Six seconds of holding takes the hero far enough right that home leaves the screen,
            // so the hint shows while something is affordable.
            Host.Hold(true, 6f);
            Assert.True(hint.activeSelf);

            GameManager.Gold = 0;
            Host.Wait(1.1f);
            // With no gold nothing is affordable, and the hint goes off within 1.1 s.
            Assert.False(hint.activeSelf);
        }

        [Fact]
        public void LockedColumnsOpenOnlyWithTheirSlotOrPrime()
        {
            ToNormalTitle();
            // Slot 1 unlocks the Attacker; the Time, Spiter and Keeper columns stay locked.
            GameManager.PurchasedColumnList[1] = true;
            StartRun(5000);
            OpenShop(true);
            foreach (string open in new[] { "Power 1", "Speed 1", "Tick 1", "Picker Buy", "Attacker Buy" })
            {
                Assert.False(Locked(open), open);
            }
            foreach (string locked in new[] { "Time 1", "Spiter Buy", "Spiter Level 1", "Keeper Buy" })
            {
                Assert.True(Locked(locked), locked);
                Assert.False(Clickable(locked), locked);
            }
            Host.Click("Attacker Buy");
            Assert.Single(Live("Attacker Pet(Clone)"));

            // Set before the relaunch so the next launch reads it; prime opens every locked
            // column.
            GameManager.PrimePlayer = true;
            Relaunch();
            ToTitle();
            StartRun(5000);
            Assert.False(Locked("Time 1"));
            Assert.False(Locked("Spiter Buy"));
            Assert.False(Locked("Keeper Buy"));
            Assert.True(Clickable("Keeper Buy"));
        }

        [Fact]
        public void TutorialShowsOnlyTutorialColumns()
        {
            // Without a relaunch this is the tutorial run, which hides every column except Power 1
            // and Picker Buy.
            ToTitle();
            Host.Click("StartButton");
            OpenShop(true);
            Assert.True(Host.Find("Power 1").activeInHierarchy);
            Assert.True(Host.Find("Picker Buy").activeInHierarchy);
            foreach (string hidden in new[] { "Power 2", "Speed 1", "Tick 1", "Time 1", "Picker Level 1", "Attacker Buy", "Keeper Buy" })
            {
                Assert.False(Host.Find(hidden).activeSelf, hidden);
            }
        }

        [Fact]
        public void BoughtPetsSpawnAndRespawnOnNextLaunch()
        {
            ToNormalTitle();
            // Slot 3 unlocks the Keeper.
            GameManager.PurchasedColumnList[3] = true;
            StartRun(10000);
            OpenShop(true);
            Host.Click("Picker Buy");
            Host.Click("Picker Buy");
            // Each picker costs 700 more than the one before: 700 + 1400 = 2100, leaving 7900, and
            // the next one is priced at 2100.
            Assert.Equal(7900, (int)GameManager.Gold);
            Assert.Equal("2100", CostText("Picker Buy"));
            Assert.Equal(2, Live("Picker Pet(Clone)").Length);

            Host.Click("Keeper Buy");
            // The Keeper costs 3000 and can be bought only once, after which its column shows SOLD
            // OUT.
            Assert.Equal(4900, (int)GameManager.Gold);
            Assert.Equal("SOLD OUT", CostText("Keeper Buy"));
            Assert.Throws<InvalidOperationException>(() => Host.Click("Keeper Buy"));
            // The Keeper spawns at a fixed spot, and respawns at the same spot on the next launch.
            Assert.Equal(new Vector3(-15.5f, 1f, 0f), Assert.Single(Live("Keeper Pet(Clone)")).transform.position);

            Relaunch();
            ToTitle();
            Host.Click("StartButton");
            Assert.Equal(4900, (int)GameManager.Gold);
            Assert.Equal(2, Live("Picker Pet(Clone)").Length);
            Assert.Equal(new Vector3(-15.5f, 1f, 0f), Assert.Single(Live("Keeper Pet(Clone)")).transform.position);
            Assert.True(UIManager.Instance.shopButton.activeSelf);
            Assert.Equal("2100", CostText("Picker Buy"));
            Assert.Equal("SOLD OUT", CostText("Keeper Buy"));
        }

        [Fact]
        public void PetUpgradeRaisesLivePetsAndRelaunchKeepsIt()
        {
            ToNormalTitle();
            StartRun(5000);
            OpenShop(true);
            // The level column cannot be clicked before a picker is owned.
            Assert.False(Clickable("Picker Level 1"));
            Host.Click("Picker Buy");
            var picker = Assert.Single(Live("Picker Pet(Clone)")).GetComponent<_PlayerPet>();
            // At level 0 the picker stands still and plays its idle.
            Assert.Equal(0f, picker.CurrentSpeed);
            Assert.Equal("Pet_Picker_Idle", EngineHost.StateOf(picker.GetComponentInChildren<Animator>()));

            Host.Click("Picker Level 1");
            // 5000 - 700 for the picker - 500 for its level leaves 3800.
            Assert.Equal(3800, (int)GameManager.Gold);
            Assert.Equal(2, (int)GameManager.PET_PICKER_POWER);
            // The level raises the picker that already exists, so it starts walking at about 2
            // units per second.
            Assert.InRange(picker.CurrentSpeed, 1.8f, 2.2f);
            Assert.Equal("Pet_Picker_Walk", EngineHost.StateOf(picker.GetComponentInChildren<Animator>()));

            Relaunch();
            ToTitle();
            StartRun(3800);
            OpenShop(true);
            // Relaunched with exactly 3800, the level column still shows SOLD OUT and stays
            // disabled.
            Assert.Equal("SOLD OUT", CostText("Picker Level 1"));
            Assert.False(Clickable("Picker Level 1"));
            Assert.Equal(2, (int)GameManager.PET_PICKER_POWER);
            picker = Assert.Single(Live("Picker Pet(Clone)")).GetComponent<_PlayerPet>();
            Assert.InRange(picker.CurrentSpeed, 1.8f, 2.2f);
        }

        [Fact]
        public void AttackerWalksToCastleAndHitsItEvery1Point9Seconds()
        {
            ToNormalTitle();
            GameManager.PurchasedColumnList[1] = true;
            StartRun(5000);
            OpenShop(true);
            Host.Click("Attacker Buy");
            Host.Click("Attacker Level 1");
            GameObject attacker = Assert.Single(Live("Attacker Pet(Clone)"));
            float x = attacker.transform.position.x;
            Host.Wait(1f);
            // At level 1 the attacker walks about 2 units in one second.
            Assert.InRange(attacker.transform.position.x - x, 1.9f, 2.1f);

            _Castle castle = GameManager.Instance.currentEnemyCastle;
            Host.Touch("Attacker Pet(Clone)", "ENEMY CASTLE", 1f);
            // A one-second touch takes 2 HP off the 30000, and a further two-second touch takes 2
            // more.
            Assert.Equal(29998f, (float)castle.Current_HP);
            Host.Touch("Attacker Pet(Clone)", "ENEMY CASTLE", 2f);
            Assert.Equal(29996f, (float)castle.Current_HP);
        }

        [Fact]
        public void PickerPatrolsBetweenBoundsAndCollectsCoinsItTouches()
        {
            ToNormalTitle();
            StartRun(5000);
            OpenShop(true);
            Host.Click("Picker Buy");
            Host.Click("Picker Level 1");
            Transform picker = Assert.Single(Live("Picker Pet(Clone)")).transform;
            float least = 0f, most = 0f;
            // Over 900 frames the picker walks to both bounds, which lie at about -9 and +9.
            for (int i = 0; i < 900; i++)
            {
                Host.Wait(0f);
                least = Mathf.Min(least, picker.position.x);
                most = Mathf.Max(most, picker.position.x);
            }
            Assert.InRange(least, -9.1f, -9f);
            Assert.InRange(most, 9f, 9.1f);

            // A short hit throws coins for the picker to collect.
            Host.Touch("AttackPosition", "ENEMY CASTLE", 0.02f);
            int gold = GameManager.Gold;
            Host.Touch("Picker Pet(Clone)", "Bronze Coin(Clone)", 0.02f);
            Assert.Equal(gold + 1, (int)GameManager.Gold);
            // Each coin the picker touches is collected, so no bronze coin remains active and gold
            // has gone up by exactly 1.
            Assert.Empty(Live("Bronze Coin(Clone)"));
        }

        [Fact]
        public void SpitterThrowsCoinsOfItsLevelAndKeeperPlaysItsIdles()
        {
            ToNormalTitle();
            // Slots 2 and 3 unlock the Spiter and the Keeper.
            GameManager.PurchasedColumnList[2] = true;
            GameManager.PurchasedColumnList[3] = true;
            StartRun(10000);
            OpenShop(true);
            Host.Click("Spiter Buy");
            Host.Click("Spiter Level 1");
            Host.Click("Keeper Buy");
            Transform spitter = Assert.Single(Live("Spiter Pet(Clone)")).transform;
            var keeper = Assert.Single(Live("Keeper Pet(Clone)")).GetComponentInChildren<Animator>();
            float x = spitter.position.x;
            var played = new HashSet<string>();
            // Samples the keeper's animator once a second for 15 s to gather the idle states it
            // plays.
            for (int i = 0; i < 15; i++)
            {
                Host.Wait(1f);
                played.Add(EngineHost.StateOf(keeper));
            }
            Assert.NotEqual(x, spitter.position.x);
            Assert.InRange(spitter.position.x, -9.2f, 9.2f);
            // At level 1 the spitter throws "Spit Coin 2" clones and no "Spit Coin 1".
            Assert.NotEmpty(Live("Spit Coin 2(Clone)"));
            Assert.Empty(Live("Spit Coin 1(Clone)"));
            Assert.Contains("Pet_Keeper_Idle2", played);
            Assert.All(played, state => Assert.StartsWith("Pet_Keeper_Idle", state));
        }
    }
}
