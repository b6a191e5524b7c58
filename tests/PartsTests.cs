// Tests of the small parts: the record box, in-app columns, title coins, animation events, pooled effects and kept objects.
using CodeStage.AntiCheat.ObscuredTypes;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class PartsTests : Launch
    {
        /// <summary>
        /// Instantiated copies carry the "(Clone)" suffix; this returns the first one with the
        /// given prefix, and the pool tests rely on getting the same instance back after it is
        /// reused.
        /// </summary>
        static GameObject Clone(string prefix) =>
            System.Linq.Enumerable.First(EngineHost.Objects, o => o.name.StartsWith(prefix) && o.name.EndsWith("(Clone)"));

        [Fact]
        public void RecordBoxSlidesInComparesTimesAndSlidesOut()
        {
            ToTitle();
            var box = Get<RecordBox>("RecordBox");
            var rect = (RectTransform)box.transform;
            // Times appear as minutes : seconds : hundredths. Here 75.437 s is compared with a
            // stored world record of 6:13.80 (373.8 s), which gives 75.437 − 373.8 = −298.363,
            // shown red as "-04 : 58 : 36", and 75.437 becomes the new WORLD_RECORD_ONE.
            box.SetOn(75.437f, 0f, 0f, true);
            Assert.Equal(1, EngineHost.PlayCount(Get<SoundManager>("SoundManager").TimelapClip));
            Assert.Equal("NO RECORD", box.MyBestRecordText.text);
            Assert.Equal("", box.CompareBestText.text);
            Assert.Equal("06 : 13 : 80", box.WorldRecordText.text);
            Assert.Equal("-04 : 58 : 36", box.CompareWorldText.text);
            Assert.Equal(Color.red, box.CompareWorldText.color);
            Assert.Equal(75.437f, ObscuredPrefs.GetFloat("WORLD_RECORD_ONE"));
            // The box slides in from x near 2 to −250 within 0.6 s, stays on screen for about 2 s,
            // and is back at x 2 and inactive 0.5 s after that.
            Host.Wait(0f);
            Assert.InRange(rect.anchoredPosition.x, -40f, -2f);
            Host.Wait(0.6f);
            Assert.Equal(-250f, rect.anchoredPosition.x);
            Assert.Contains("record", Host.Status());
            Host.Wait(2f);
            Assert.True(box.gameObject.activeSelf);
            Host.Wait(0.5f);
            Assert.Equal(2f, rect.anchoredPosition.x);
            Assert.False(box.gameObject.activeSelf);

            box.gameObject.SetActive(true);
            // 80 s is slower than both 70 s and the stored 75.437 s: 80 − 70 gives "+00 : 10 :
            // 00", and 80 − 75.437 = 4.563 gives "+00 : 04 : 56", both in LowertoColor, and the
            // world record is left unchanged.
            box.SetOn(80f, 70f, 70f, true);
            Assert.Equal("01 : 10 : 00", box.MyBestRecordText.text);
            Assert.Equal("+00 : 10 : 00", box.CompareBestText.text);
            Assert.Equal(box.LowertoColor, box.CompareBestText.color);
            Assert.Equal("01 : 15 : 43", box.WorldRecordText.text);
            Assert.Equal("+00 : 04 : 56", box.CompareWorldText.text);
            Assert.Equal(box.LowertoColor, box.CompareWorldText.color);
            Assert.Equal(75.437f, ObscuredPrefs.GetFloat("WORLD_RECORD_ONE"));
            // With false as the last argument, the WORLD_RECORD_TWO record is used, shown as
            // 7:35.50; 61.5 − 70 gives "-00 : 08 : 50" in UppertoColor, and 61.5 is stored as the
            // new record.
            box.SetOn(61.5f, 70f, 70f, false);
            Assert.Equal("-00 : 08 : 50", box.CompareBestText.text);
            Assert.Equal(box.UppertoColor, box.CompareBestText.color);
            Assert.Equal("07 : 35 : 50", box.WorldRecordText.text);
            Assert.Equal(61.5f, ObscuredPrefs.GetFloat("WORLD_RECORD_TWO"));
        }

        [Fact]
        public void OwnedInappColumnShowsGotItAndOthersCanBeTurnedOffAndCentred()
        {
            TitleTests.Reopen(() => ObscuredPrefs.SetBool("PurchasedColumnList1", true));
            Transform owned = Host.Find("Inapp 1").transform;
            Assert.Equal("GOT IT", owned.Find("GotItText").GetComponent<Text>().text);
            Assert.Equal("", owned.Find("UnlockText").GetComponent<Text>().text);
            Assert.Equal("", owned.Find("InfoText").GetComponent<Text>().text);
            Assert.False(Get<Image>("Inapp Button 1").enabled);
            // The owned column's button image is disabled, and Host.Click is expected to throw for
            // it.
            Assert.Throws<System.InvalidOperationException>(() => Host.Click("Inapp Button 1"));
            Assert.Equal("UNLOCK", Host.Find("Inapp 0").transform.Find("UnlockText").GetComponent<Text>().text);
            Host.Click("Inapp Button 0");
            // After a click, OnOut leaves the button image enabled, yet the button can no longer
            // be clicked.
            Host.Send("Inapp 0", "OnOut");
            Assert.Throws<System.InvalidOperationException>(() => Host.Click("Inapp Button 0"));
            Assert.True(Get<Image>("Inapp Button 0").enabled);
            var rect = Get<RectTransform>("Inapp 2");
            rect.anchoredPosition = new Vector2(300f, -50f);
            // SetToCenter sets x to 0 and keeps y, so (300, −50) becomes (0, −50).
            Host.Send("Inapp 2", "SetToCenter");
            Assert.Equal(new Vector2(0f, -50f), rect.anchoredPosition);
        }

        [Fact]
        public void TitleCoinsLaunchAndFreezeBelowTheScreen()
        {
            ToTitle();
            var coin = Get<RectTransform>("TitleCoin 1");
            var body = Get<Rigidbody2D>("TitleCoin 1");
            // ShootThis puts the coin near y −399, within 120 of the centre on x, and moving
            // upward.
            Host.Send("TitleCoin 1", "ShootThis");
            Assert.InRange(coin.anchoredPosition.x, -120f, 120f);
            Assert.InRange(coin.anchoredPosition.y, -400f, -398f);
            // The coin has fallen since the scene began (about 5 units per second by now).
            Assert.InRange(body.velocity.y, 73f, 96f);
            // After 25 s the coin has fallen below y −750 and been frozen: kinematic, with zero
            // velocity.
            Host.Wait(25f);
            Assert.True(coin.anchoredPosition.y < -750f);
            Assert.True(body.isKinematic);
            Assert.Equal(Vector2.zero, body.velocity);

            Host.Send("TitleCoin 1", "ShootThisOnEnding");
            Assert.False(body.isKinematic);
            Assert.Equal(700f, Mathf.Abs(coin.anchoredPosition.x), 0);
            // The product of position and velocity on x is negative, so a coin launched from x 700
            // or −700 moves back toward the centre.
            Assert.True(coin.anchoredPosition.x * body.velocity.x < 0);
            Assert.InRange(Mathf.Abs(body.velocity.x), 10f, 15f);
            Assert.InRange(body.velocity.y, 19f, 35f);
        }

        [Fact]
        public void AnimationEventsPlaceAndTurnTheWeaponAndHat()
        {
            ToTitle(); // a tutorial launch, ended by the quit
            TitleTests.Reopen(() =>
            {
                ObscuredPrefs.SetInt("Gold", 1000);
                ObscuredPrefs.SetBool("CharacterHatBought3", true);
                ObscuredPrefs.SetInt("CurrentHatIndex", 3);
            });
            Host.Click("StartButton");
            Transform weapon = Host.Find("WeaponHead").transform, hat = Host.Find("HatHead").transform, body = Host.Find("Player_Body").transform;
            // The attack frame at 2 puts the weapon at x 0.7 and turns both the weapon and the hat
            // by 180 degrees around y; the frame at 3 turns only the hat back.
            Host.Send("Player_Body", "SetAttackFrameAt2");
            Assert.Equal(new Vector3(0.7f, 0f, 0f), weapon.localPosition);
            Assert.Equal(new Vector3(0f, 0.95f, 0f), hat.localPosition);
            Assert.Equal(180f, weapon.localRotation.eulerAngles.y, 3);
            Assert.Equal(180f, hat.localRotation.eulerAngles.y, 3);
            Host.Send("Player_Body", "SetAttackFrameAt3");
            Assert.Equal(180f, weapon.localRotation.eulerAngles.y, 3);
            Assert.Equal(0f, hat.localRotation.eulerAngles.y, 3);
            Host.Send("Player_Body", "SetWalkFrameAt2");
            Assert.Equal(new Vector3(0.5f, 0.05f, 0f), weapon.localPosition);
            Assert.Equal(new Vector3(0f, 0.95f, 0f), hat.localPosition);
            Assert.Equal(0f, weapon.localRotation.eulerAngles.y, 3);

            // A car lifts the body by 0.5; the weapon follows it, the hat does not.
            Host.Wait(1f);
            Host.Click("Speed 1");
            Assert.True(Host.Find("Car 1").activeSelf);
            Assert.Equal(new Vector3(0f, 0.5f, 0f), body.localPosition);
            Assert.Equal(new Vector3(0.5f, 0.5f, 0f), weapon.localPosition);
            Vector3 hatAt = hat.localPosition;
            Host.Send("Car 1", "SetFrame2");
            // Frame 2 lowers the body from 0.5 to 0.375, and the weapon follows it by the same
            // 0.125, while the hat moves down by only 0.0475; frame 1 restores all three.
            Assert.Equal(0.375f, body.localPosition.y, 4);
            Assert.Equal(0.375f, weapon.localPosition.y, 4);
            Assert.Equal(hatAt.y - 0.0475f, hat.localPosition.y, 4);
            Host.Send("Car 1", "SetFrame1");
            Assert.Equal(0.5f, body.localPosition.y, 4);
            Assert.Equal(0.5f, weapon.localPosition.y, 4);
            Assert.Equal(hatAt.y, hat.localPosition.y, 4);
        }

        [Fact]
        public void AttackCallbackReturnsTheHeroToRunOrIdle()
        {
            ToTitle();
            Host.Click("StartButton");
            Animator body = Get<Animator>("Player_Body");
            // While the mouse is held, CallBack sends the hero back to Run after the attack; once
            // it is released, CallBack leaves him in Idle.
            EngineHost.SetMouse(true, new Vector2(1800f, 540f));
            Host.Wait(0.6f);
            Host.Touch("AttackPosition", "ENEMY CASTLE", 0.05f);
            Assert.Equal("Attack", EngineHost.StateOf(body));
            Host.Wait(0.1f);
            Assert.Equal("Attack", EngineHost.StateOf(body));
            Host.Send("Player_Body", "CallBack");
            Assert.Equal("Run", EngineHost.StateOf(body));
            EngineHost.SetMouse(false, new Vector2(1800f, 540f));
            Host.Wait(0.6f);
            Host.Touch("AttackPosition", "ENEMY CASTLE", 0.05f);
            Host.Send("Player_Body", "CallBack");
            Assert.Equal("Idle", EngineHost.StateOf(body));
        }

        [Fact]
        public void CastleHitEffectsFloatFadeAndReturnToThePool()
        {
            ToTitle();
            Host.Click("StartButton");
            Host.Wait(2.1f);
            Host.Touch("AttackPosition", "ENEMY CASTLE", 0.05f);
            // Each hit spawns three pooled objects: a particle, a hit mark and a red "-1" text.
            GameObject particle = Clone("Hit Castle Particle"), hit = Clone("Castle Hit "), text = Clone("_PickCoinText");
            Assert.InRange(particle.transform.position.x, 11.5f, 13.5f);
            Assert.InRange(particle.transform.position.y, 0f, 4f);
            Assert.Equal("-1", text.GetComponentInChildren<TextMesh>().text);
            Assert.Equal(Color.red, text.GetComponentInChildren<TextMesh>().color);
            // The hit mark and the text are gone after 0.55 s, and the particle is gone by 1.05 s.
            Host.Wait(0.55f);
            Assert.False(hit.activeSelf);
            Assert.False(text.activeSelf);
            // Spawned at the castle's text point (5 above it), it rose 1.
            Assert.Equal(6f, text.transform.position.y, 3);
            Assert.True(particle.activeSelf);
            Host.Wait(0.5f);
            Assert.False(particle.activeSelf);
            // Touching the castle again makes the same particle and text objects active, showing
            // that they came back from the pool rather than being new copies.
            Host.Touch("AttackPosition", "ENEMY CASTLE", 0.05f);
            Assert.True(particle.activeSelf && text.activeSelf);
            // Its shrink was cut at 0.6 by the despawn; the new life starts again from 1.
            Assert.InRange(text.transform.localScale.x, 0.9f, 1f);

            var effects = Get<ParticleManager>("ParticleManager");
            // Each of these effects is placed from its arguments: the rotation of the hit, the
            // position of the poof and the position of the respawn particle.
            effects.OnPlayerHittedArrow(new Vector2(1f, 2f), Quaternion.Euler(0f, 0f, 90f));
            effects.OnPlayerDead(new Vector2(3f, 0f));
            effects.OnRespawn(new Vector2(-5f, -2f));
            Assert.Equal(90f, Clone("Hitted Particle").transform.rotation.eulerAngles.z, 3);
            Assert.Equal(new Vector3(3f, 0f, 0f), Clone("Poof Particle").transform.position);
            Assert.Equal(new Vector3(-5f, -2f, 0f), Clone("Respawn Particle").transform.position);
            Host.Wait(1.05f);
            Assert.False(Clone("Respawn Particle").activeSelf);

            // SetBroke starts the piece's physics with a random fling to the left and a spin, and
            // puts it behind at sorting order −10.
            Host.Send("Castle Piece 1", "SetBroke");
            var piece = Get<Rigidbody2D>("Castle Piece 1");
            Assert.True(piece.simulated);
            Assert.InRange(piece.velocity.x, -5f, -1f);
            Assert.Contains(piece.velocity.y, new[] { 1f, 2f, 3f, 4f });
            Assert.InRange(piece.angularVelocity, 10f, 180f);
            var sprite = Get<SpriteRenderer>("Castle Piece 1");
            Assert.Equal(-10, sprite.sortingOrder);
            // The piece is still fully opaque at 2.9 s and fully faded by 4.6 s.
            Host.Wait(2.9f);
            Assert.Equal(1f, sprite.color.a);
            Host.Wait(1.7f);
            Assert.Equal(0f, sprite.color.a);
        }

        [Fact]
        public void NotificationFollowsTheHeroAndKeptObjectOutlivesSceneLoads()
        {
            Assert.True(Host.Find("DonDestory").activeSelf);
            ToTitle();
            // Host.Find throws for a name that is not found; once the Game scene is up, the
            // LoadingSceneManager is gone.
            Assert.Throws<System.InvalidOperationException>(() => Host.Find("LoadingSceneManager"));
            GameObject kept = Host.Find("DonDestory");
            Host.Click("StartButton");
            GameObject note = Host.Find("NotificationText");
            note.SetActive(true);
            Host.Hold(true, 1f);
            Transform hero = Host.Find("Player_Hero").transform;
            Assert.True(hero.position.x > -4f);
            Assert.Equal(hero.position.x, note.transform.position.x, 3);
            // The note follows the hero on x and sits 3 + 0.6 × 3 = 4.8 above him on y.
            Assert.Equal(hero.position.y + 3f + 0.6f * 3f, note.transform.position.y, 3);

            Host.Click("ReplayButton");
            Host.Wait(0.1f);
            // After Replay reloads the scene, the kept object is the same instance, and no second
            // copy has been made.
            Assert.Same(kept, Host.Find("DonDestory"));
            Assert.Single(System.Linq.Enumerable.Where(EngineHost.Objects, o => o.name == "DonDestory"));
        }
    }
}
