// Tests of the start: Loading loads Game, the title, and the start button's run.
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Checks a first launch: the Loading scene hands over to Game at about two seconds, and the
    /// title shows the tutorial's mission and 1000 gold. Start then begins a 50 HP tutorial run,
    /// with its first hint and a banner that is loaded but not shown.
    /// </summary>
    public class StartTests : Launch
    {
        [Fact]
        public void FirstLaunchShowsTitleAndStartButtonStartsTutorialRun()
        {
            // GameManager is absent at 1.9 s and present by 2.1 s, which places the switch to the
            // Game scene between the two.
            Host.Wait(1.9f);
            Assert.Null(GameObject.Find("GameManager"));
            Host.Wait(0.2f);
            Assert.NotNull(GameObject.Find("GameManager"));

            Assert.Equal(9f, Camera.main.orthographicSize, 3);
            var scroll = Object.FindObjectOfType<ScrollColumnsManager>();
            Assert.Equal(0, scroll.centerColumns.myIndex);
            Assert.Equal("COMPLETE BEFORE 15 DAYS", Get<UnityEngine.UI.Text>("MissionInfoText").text);
            Assert.True(GameManager.TutorialMode);
            Assert.Equal(1000, (int)GameManager.Gold);
            Assert.Equal("1000", UIManager.Instance.goldText.text);

            Host.Click("StartButton");
            Assert.True(GameManager.GameStarted);
            _Castle castle = GameManager.Instance.currentEnemyCastle;
            // The tutorial castle has 50 HP; the castle rises over the first 2.1 s before it stops
            // at (12.5, 0, 0).
            Assert.Equal(50f, (float)castle.Current_HP);
            Assert.Equal(12, castle.gameObject.layer);
            Host.Wait(2.1f);
            Assert.Equal(new Vector3(12.5f, 0f, 0f), castle.transform.position);
            Assert.False(castle.isGrowing);
            Assert.True(UIManager.Instance.tutorialHints[0].activeSelf);
            Assert.False(UIManager.Instance.tutorialHints[1].activeSelf);
            Assert.True(UM_AdManager.IsBannerLoaded(1));
            Assert.False(UM_AdManager.IsBannerOnScreen(1));
        }
    }
}
