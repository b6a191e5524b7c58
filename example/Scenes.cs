// Builds the game's two scenes as their scene files would hold them: Loading (0) and the world of Game (1); the Game UI is in ScenesUI.cs.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Example
{
    /// <summary>The scene builders: objects, components and inspector values, with blank placeholder art.</summary>
    internal static partial class Scenes
    {
        internal static void Register()
        {
            // Host.Start calls this on every launch, after FreshProcess.Reset and before
            // EngineHost.Launch, so each launch gets the builders for both indexes again.
            EngineHost.RegisterScene(0, "Loading", BuildLoading);
            EngineHost.RegisterScene(1, "Game", BuildGame);
        }

        static void BuildLoading()
        {
            // The camera sits at z -10, behind the objects at z 0.
            Obj("Loading Camera", null, 0, 0, typeof(Camera)).transform.localPosition = new Vector3(0, 0, -10);
            Obj("LoadingSceneManager", null, 0, 0, typeof(LoadingSceneManager));
            // Kept across scene loads by its DonDestory.
            Obj("DonDestory", null, 0, 0, typeof(DonDestory));
            // The cross-marketing root is built with no parent, so it belongs to the Loading scene
            // next to its manager.
            CrossMarketingPrefab.Build();
        }

        static void BuildGame()
        {
            // Creation order is message order: the cameras, sound and managers come before the UI
            // whose OnEnable uses them (SoundManager.Instance, GameManager's arrays).
            GameObject hero = BuildHero();
            // FollowPlayer is filled in by BuildWorld with the hero, the mountains and the x
            // bounds; the MainCamera tag lets Camera.main find this camera.
            GameObject mainCamera = Obj("Main Camera", null, 0, 0, typeof(Camera), typeof(FollowPlayer));
            mainCamera.tag = "MainCamera";
            mainCamera.transform.localPosition = new Vector3(0, 0, -10);
            // At z -20 the UI camera is set back further than the main camera.
            Obj("UI Camera", null, 0, 0, typeof(Camera)).transform.localPosition = new Vector3(0, 0, -20);
            Obj("EventSystem", null, 0, 0, typeof(EventSystem));
            SoundManager sound = BuildSound();
            Obj("ADManager", null, 0, 0, typeof(ADManager));
            Obj("PoolingManager", null, 0, 0);
            // Each particle field takes the transform of an object built by Particle, with its
            // despawn time already set.
            var particles = Obj("ParticleManager", null, 0, 0, typeof(ParticleManager)).GetComponent<ParticleManager>();
            particles.hittedParticle = Particle("Hitted Particle");
            particles.poofParticle = Particle("Poof Particle");
            particles.respawnParticle = Particle("Respawn Particle");
            particles.hitCastleParticle = Particle("Hit Castle Particle");

            // GameManager is created before BuildWorld and BuildPrefabs fill its fields, and
            // BuildUI receives the same instance; PlayerController is created after it.
            var gm = Obj("GameManager", null, 0, 0, typeof(GameManager)).GetComponent<GameManager>();
            BuildWorld(gm, mainCamera.GetComponent<FollowPlayer>(), hero.transform);
            BuildPrefabs(gm);
            var controller = Obj("PlayerController", null, 0, 0, typeof(PlayerController)).GetComponent<PlayerController>();
            BuildUI(gm, sound, hero.transform, controller);
        }

        static GameObject BuildHero()
        {
            // The hero starts at (-5, -2), the same point BuildWorld stores in
            // gm.playerPositionOnStart.
            GameObject hero = Obj("Player_Hero", null, -5, -2, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(_PlayerHero));
            hero.layer = Enums.LAYER_PLAYER;
            // With gravityScale 0 the body does not fall; its height is kept by its own code and
            // contacts.
            hero.GetComponent<Rigidbody2D>().gravityScale = 0;
            hero.GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 2f);
            // Host.Status finds this child by the name "Player_Body" to read its Animator state,
            // so renaming it breaks the status line.
            GameObject body = Obj("Player_Body", hero.transform, 0, 0, typeof(SpriteRenderer), typeof(Animator), typeof(SetPlayerWeaponAtFrame), typeof(GetAnimationCallback));
            body.GetComponent<SpriteRenderer>().sprite = Art("Lizard");
            GameObject attack = Obj("AttackPosition", hero.transform, 1, 0, typeof(BoxCollider2D), typeof(PlayerAttackPosition));
            attack.GetComponent<BoxCollider2D>().isTrigger = true;
            attack.layer = Enums.LAYER_PLAYER;

            var player = hero.GetComponent<_PlayerHero>();
            player.WeaponHead = Obj("WeaponHead", hero.transform, 0.5f, 0, typeof(SpriteRenderer)).transform;
            player.HatHead = Obj("HatHead", hero.transform, 0, 1, typeof(SpriteRenderer)).transform;
            Transform cars = Obj("Cars", hero.transform, 0, -0.5f).transform;
            // The weapon, car and car-offset arrays share the index i: car 0 has offset y 0, and
            // cars 1 to 7 have y 0.5.
            player.myWeapons = new Transform[8];
            player.myCars = new Transform[8];
            player.CarAtFramePos = new Vector2[8];
            for (int i = 0; i < 8; i++)
            {
                player.myWeapons[i] = Sprite("Weapon " + i, player.WeaponHead, 0, 0).transform;
                player.myCars[i] = Sprite("Car " + i, cars, 0, 0).transform;
                player.myCars[i].gameObject.AddComponent<SetPlayerCarFrame>();
                player.CarAtFramePos[i] = new Vector2(0, i == 0 ? 0 : 0.5f);
            }
            player.myHats = new Transform[12];
            for (int i = 0; i < 12; i++)
            {
                player.myHats[i] = Sprite("Hero Hat " + i, player.HatHead, 0, 0).transform;
            }

            var equip = body.GetComponent<SetPlayerWeaponAtFrame>();
            equip.WeaponHeadTransform = player.WeaponHead;
            equip.HatHeadTransform = player.HatHead;
            // Idle has one weapon position; Attack and Walk have four each, one per animation
            // frame.
            equip.weaponPositions = new WeaponPositionAtFrame
            {
                Idle = new Vector3(0.5f, 0, 0),
                Attack = new[] { new Vector3(0.6f, 0.1f, 0), new Vector3(0.7f, 0, 0), new Vector3(0.6f, -0.1f, 0), new Vector3(0.5f, 0, 0) },
                Walk = new[] { new Vector3(0.5f, 0, 0), new Vector3(0.5f, 0.05f, 0), new Vector3(0.5f, 0, 0), new Vector3(0.5f, -0.05f, 0) },
            };
            equip.HatPositionsAtFrame = new Vector3[8];
            for (int i = 0; i < 8; i++)
            {
                // Even frames put the hat at y 1 and odd frames at y 0.95, so frame 0 gives 1 and
                // frame 1 gives 0.95, a small bob.
                equip.HatPositionsAtFrame[i] = new Vector3(0, i % 2 == 0 ? 1f : 0.95f, 0);
            }
            return hero;
        }

        static SoundManager BuildSound()
        {
            // The SoundManager object has its own AudioSource, and the child BGM has a second one.
            GameObject sound = Obj("SoundManager", null, 0, 0, typeof(AudioSource), typeof(SoundManager));
            Obj("BGM", sound.transform, 0, 0, typeof(AudioSource));
            var sm = sound.GetComponent<SoundManager>();
            // The array order sets the indexes: Pick Coin 0, Pet Attack 1, Hit Castle 2.
            sm.clips = new[] { Clip("Pick Coin"), Clip("Pet Attack"), Clip("Hit Castle") };
            sm.OnCastleDestory = Clip("Castle Destroy");
            sm.TitleCoinSpin = Clip("Coin Spin");
            sm.TitleCoinBomb = Clip("Coin Bomb");
            sm.TitleCoinDropFloor = Clip("Coin Drop");
            sm.ClearMissionClip = Clip("Mission Clear");
            sm.UpgradeSuccessClip = Clip("Upgrade Success");
            sm.UI_ButtonClickedClip = Clip("Button Click");
            sm.PurchaseCallback = Clip("Purchase");
            sm.SlideClip = Clip("Slide");
            sm.TimelapClip = Clip("Time Lap");
            return sm;
        }

        /// <summary>The background (parent of the castle), sky, ground, mountains, clouds, sun and moon, and the home.</summary>
        static void BuildWorld(GameManager gm, FollowPlayer follow, Transform hero)
        {
            // The backdrop pieces come in pairs at x -20 and 20 under one BackGround root at the
            // origin.
            Transform bg = Obj("BackGround", null, 0, 0).transform;
            gm.DAY_backGroundSky = new[] { Sprite("Day Sky 1", bg, -20, 5), Sprite("Day Sky 2", bg, 20, 5) };
            // The night sky, ground and mountain start with alpha 0, so only the day set shows at
            // launch.
            gm.NIGHT_backGroundSky = new[] { Sprite("Night Sky 1", bg, -20, 5, 0), Sprite("Night Sky 2", bg, 20, 5, 0) };
            gm.DAY_Ground = new[] { Sprite("Day Ground 1", bg, -20, -4), Sprite("Day Ground 2", bg, 20, -4) };
            gm.NIGHT_Ground = new[] { Sprite("Night Ground 1", bg, -20, -4, 0), Sprite("Night Ground 2", bg, 20, -4, 0) };
            Transform mountains = Obj("Mountains", bg, 0, 0).transform;
            gm.DAY_Mountain = Sprite("Day Mountain", mountains, 0, 1);
            gm.NIGHT_Mountain = Sprite("Night Mountain", mountains, 0, 1, 0);
            GameObject ground = Obj("Ground", bg, 0, -4, typeof(BoxCollider2D));
            ground.layer = Enums.LAYER_GROUND;
            // The ground is 80 wide around x 0, spanning -40 to 40, and its top lies at -4 + 1 =
            // -3; the hero's 2-high collider centred at y -2 also has its bottom at -3.
            ground.GetComponent<BoxCollider2D>().size = new Vector2(80, 2);

            gm.Clouds = new SpriteRenderer[3];
            for (int i = 0; i < 3; i++)
            {
                // The clouds go to x -12, 0 and 12, at heights 6, 6.5 and 7.
                gm.Clouds[i] = Sprite("Cloud " + (i + 1), bg, -12 + 12 * i, 6 + 0.5f * i);
                gm.Clouds[i].gameObject.AddComponent<Clouds>();
            }
            gm.SunAndMoonObjectRender = Sprite("SunAndMoon", bg, 20, 8);
            gm.SunAndMoonObjectTransform = gm.SunAndMoonObjectRender.transform;
            // Index 0 holds the sun art and index 1 the moon art.
            gm.SunAndMoonTexture = new[] { Art("Sun"), Art("Moon") };
            gm.ChangeDayCountMax = 30;
            gm.playTimeDayCount = 1;

            // The home (shop) on the left: the hero's safe zone.
            gm.shopSprite = Sprite("Home", bg, -15, -2);
            // The home's 4-by-4 trigger centred at x -15 spans x -17 to -13, on the safe-zone
            // layer.
            gm.shopSprite.gameObject.layer = Enums.LAYER_SAFEZONE;
            var homeCollider = gm.shopSprite.gameObject.AddComponent<BoxCollider2D>();
            homeCollider.isTrigger = true;
            homeCollider.size = new Vector2(4, 4);
            gm.shopLevelPerSprite = new[] { Art("Home"), Art("Prime Home") };
            gm.ShopObject = gm.shopSprite.transform;

            gm.enemyGroundParticle = Obj("CastleGroundParticle", bg, 12.5f, -3, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            // This matches the hero's build position in BuildHero; a change to one should be made
            // to the other.
            gm.playerPositionOnStart = new Vector2(-5, -2);

            follow.playerObj = hero;
            follow.Mountanins = new[] { mountains };
            // The camera follow is bounded between x -10 and 10.
            follow.minLeft = -10f;
            follow.maxRight = 10f;
        }

        /// <summary>The prefabs GameManager spawns: castle, coins, pets, texts, hit effects; and the run's values.</summary>
        static void BuildPrefabs(GameManager gm)
        {
            gm.defaultGold = 100;
            gm.tutorialGold = 1000;
            gm.EnemyCastleObject = Castle();
            gm.pickTextPrefab = PickText();
            // Bronze, silver and gold carry Index 1, 5 and 10; only bronze is built as the
            // tutorial coin.
            gm.theGolds = new[] { Coin("Bronze Coin", 1, true), Coin("Silver Coin", 5, false), Coin("Gold Coin", 10, false) };
            gm.spiterGolds = new[] { Coin("Spit Coin 1", 1, false), Coin("Spit Coin 2", 2, false), Coin("Spit Coin 3", 3, false) };
            gm.tickCoinLevels = new[]
            {
                new CoinLevel { name = "X0", levels = new[] { 0 } },
                new CoinLevel { name = "X1", levels = new[] { 0, 0 } },
                new CoinLevel { name = "X2", levels = new[] { 0, 0, 1 } },
                new CoinLevel { name = "X3", levels = new[] { 0, 1, 1 } },
                new CoinLevel { name = "X4", levels = new[] { 1, 1, 2 } },
            };
            gm.PetObj = new[] { Pet("Picker Pet", PetType.Picker), Pet("Attacker Pet", PetType.Attacker), Pet("Spiter Pet", PetType.Spiter), Pet("Keeper Pet", PetType.Keeper) };
            gm.hittedParticleTransform = new Transform[3];
            for (int i = 0; i < 3; i++)
            {
                // Each hit effect is built with a 0.5 s despawn time and handed to
                // EngineHost.MakePrefab before GameManager stores it.
                GameObject hit = Obj("Castle Hit " + (i + 1), null, 0, 0, typeof(SpriteRenderer), typeof(CastleHitAnim));
                hit.GetComponent<CastleHitAnim>().deSpawnTime = 0.5f;
                EngineHost.MakePrefab(hit);
                gm.hittedParticleTransform[i] = hit.transform;
            }
            gm.shopFadeColor = new Color(0.3f, 0.3f, 0.3f, 1);
            gm.ShopColumnFadeInColor = Color.white;
            gm.ShopColumnFadeOutColor = Color.gray;
        }

        /// <summary>The enemy castle: 8 break sprites front and back, pieces that fly apart, shoot positions, the level text.</summary>
        static _Castle Castle()
        {
            // The castle root keeps the collider and _Castle; its sprites, points and pieces are
            // children placed in local coordinates.
            GameObject root = Obj("Castle", null, 0, 0, typeof(PolygonCollider2D), typeof(_Castle));
            var castle = root.GetComponent<_Castle>();
            castle.BrakePointBack = Sprite("Castle Back", root.transform, 0, 3);
            castle.BrakePointFront = Sprite("Castle Front", root.transform, 0, 3);
            // There are eight break stages, each with a front and a back sprite named by its stage
            // number, from "Castle Front 0" to "Castle Front 7".
            castle.breakPerLevelSpritesFront = new Sprite[8];
            castle.breakPerLevelSpritesBack = new Sprite[8];
            for (int i = 0; i < 8; i++)
            {
                castle.breakPerLevelSpritesFront[i] = Art("Castle Front " + i);
                castle.breakPerLevelSpritesBack[i] = Art("Castle Back " + i);
            }
            castle.HitTextPoint = Obj("HitTextPoint", root.transform, -1, 5).transform;
            castle.HitParticlePoint = Obj("HitParticlePoint", root.transform, -2, 2).transform;
            castle.ShootPositions = new[]
            {
                Obj("ShootPosition 1", root.transform, -2.5f, 3).transform,
                Obj("ShootPosition 2", root.transform, -2.5f, 5).transform,
                Obj("ShootPosition 3", root.transform, -1.5f, 7).transform,
            };
            castle.levelTextMesh = Obj("LevelText", root.transform, 0, 8, typeof(TextMesh), typeof(MeshRenderer)).GetComponent<TextMesh>();
            castle.castlePieces = new Rigidbody2D[6];
            for (int i = 0; i < 6; i++)
            {
                // The pieces form a 3-by-2 grid: i % 3 picks x -1.5, 0 or 1.5, and i / 3 picks y 1
                // or 3, so piece 5 (i = 4) sits at (0, 3).
                GameObject piece = Obj("Castle Piece " + (i + 1), root.transform, -1.5f + (i % 3) * 1.5f, 1 + (i / 3) * 2, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(BlockPieces));
                piece.layer = Enums.LAYER_BLOCKPIECE;
                piece.GetComponent<SpriteRenderer>().sprite = Art("Castle Piece");
                // Kinematic bodies ignore gravity and forces, so the pieces stay in place until
                // their body type is changed.
                piece.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                castle.castlePieces[i] = piece.GetComponent<Rigidbody2D>();
            }
            castle.shootCount = 1;
            castle.shootSpeed = 1;
            EngineHost.MakePrefab(root);
            return castle;
        }

        /// <summary>A coin: falls from the castle; the tutorial coin has the "eat this" marker.</summary>
        static Items Coin(string name, int value, bool tutorial)
        {
            GameObject coin = Obj(name, null, 0, 0, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Items));
            coin.layer = Enums.LAYER_ITEMS;
            // As a trigger the coin reports overlaps without blocking other colliders.
            coin.GetComponent<BoxCollider2D>().isTrigger = true;
            coin.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
            Sprite("Coin Sprite", coin.transform, 0, 0);
            var items = coin.GetComponent<Items>();
            // The coin's value goes into Index: 1, 5 or 10 for the main coins and 1 to 3 for the
            // spit coins.
            items.Index = value;
            items.isTutoGold = tutorial;
            if (tutorial)
            {
                // The tutorial marker starts inactive.
                Sprite("EatThisImage", coin.transform, 0, 1).gameObject.SetActive(false);
            }
            EngineHost.MakePrefab(coin);
            return items;
        }

        static _PlayerPet Pet(string name, PetType type)
        {
            GameObject pet = Obj(name, null, 0, 0, typeof(Rigidbody2D), typeof(PolygonCollider2D), typeof(_PlayerPet));
            pet.layer = Enums.LAYER_PET;
            // Pets also have gravityScale 0, like the hero.
            pet.GetComponent<Rigidbody2D>().gravityScale = 0;
            Obj("PetBody", pet.transform, 0, 0, typeof(SpriteRenderer), typeof(Animator));
            pet.GetComponent<_PlayerPet>().myPetType = type;
            EngineHost.MakePrefab(pet);
            return pet.GetComponent<_PlayerPet>();
        }

        static _PickCoinText PickText()
        {
            // The text prefab keeps _PickCoinText on its root and the TextMesh on a child named
            // "Text".
            GameObject text = Obj("_PickCoinText", null, 0, 0, typeof(_PickCoinText));
            Obj("Text", text.transform, 0, 0, typeof(TextMesh), typeof(MeshRenderer));
            EngineHost.MakePrefab(text);
            return text.GetComponent<_PickCoinText>();
        }

        static Transform Particle(string name)
        {
            GameObject particle = Obj(name, null, 0, 0, typeof(AutoDespawnParticle));
            Obj("Particle", particle.transform, 0, 0, typeof(ParticleSystem));
            // Each particle object carries a 1 s deadTime, with the ParticleSystem on a child.
            particle.GetComponent<AutoDespawnParticle>().deadTime = 1f;
            EngineHost.MakePrefab(particle);
            return particle.transform;
        }

        // Building blocks.

        static GameObject Obj(string name, Transform parent, float x, float y, params Type[] components)
        {
            // The listed components are added when the object is created, in the given order.
            var go = new GameObject(name, components);
            if (parent != null)
            {
                // The parent is set before the position, so x and y are local to the parent; with
                // false the object keeps its local values and does not hold its world position.
                go.transform.SetParent(parent, false);
            }
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        static SpriteRenderer Sprite(string name, Transform parent, float x, float y, float alpha = 1)
        {
            // The sprite's art takes the object's name, and alpha sets its starting visibility, so
            // passing 0 makes it invisible.
            var renderer = Obj(name, parent, x, y, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            renderer.sprite = Art(name);
            renderer.color = new Color(1, 1, 1, alpha);
            return renderer;
        }

        /// <summary>Blank placeholder art.</summary>
        static Sprite Art(string name)
        {
            return new Sprite { name = name };
        }

        static AudioClip Clip(string name)
        {
            return new AudioClip { name = name };
        }

        internal static void Listen(GameObject go, params UnityAction[] listeners)
        {
            // An existing Button is reused, so each call adds its listeners to the one button,
            // which calls them in the order they were added; Host.Click invokes that button only
            // while it is enabled and interactable.
            Button button = go.GetComponent<Button>() ?? go.AddComponent<Button>();
            foreach (UnityAction listener in listeners)
            {
                button.onClick.AddListener(listener);
            }
        }
    }
}
