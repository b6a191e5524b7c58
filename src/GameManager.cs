/*
 * Runs one game scene as a singleton. Awake fits the orthographic camera to the screen, reads
 * purchase flags and connects the game service. The static OnStartGame delegate then calls
 * OnPlayerStartGame, which rebuilds the day/night state from the saved score, initializes every
 * shop column from the static bought-flag arrays, respawns saved pets and raises a new enemy
 * castle. Three coroutines started by name in OnEnable drive the tick-combo timer, the score and
 * day clock, the sun's motion and the off-screen exclamation icons. Progress lives in static
 * Obscured fields that LoadMyData fills from ObscuredPrefs and that SaveMyStats, SaveNoDeleteDatas
 * and ResetGameData write back. The bought arrays must be allocated by LoadMyData or ResetGameData
 * before OnStartGame fires.
 */
using EZ_Pooling;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Percent;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// World position the hero is moved to each time OnPlayerStartGame runs.
    /// </summary>
    public Vector2 playerPositionOnStart;

    #region About Tick
    [Header("Tick Coins")]
    public CoinLevel[] tickCoinLevels;

    /// <summary>
    /// Combo level used to index tickCoinLevels. SpawnGold raises it every TickhitCountMax counted
    /// hits. UpdateCoroutine drops it back to 0 when no hit arrives within maxTickTime seconds.
    /// </summary>
    private int currentTickLevel = 0;
    private float maxTickTime = 2f;
    /// <summary>
    /// Seconds since the last counted hit while the game runs. SpawnGold counts a hit only when
    /// this is above 0, so a second hit in the same frame as the previous one does not add to the
    /// combo.
    /// </summary>
    private float currentTickTime = 0f;
    private int currentHitCount = 0;
    private int TickhitCountMax = 3;
    #endregion

    /// <summary>
    /// Static, so it keeps its value across scene reloads unless Awake or LoadMyData overwrites it.
    /// </summary>
    public static ObscuredInt Gold = 0;
    public static ObscuredBool TutorialMode;
    public static TutotialSteps tutorialSteps;
    /// <summary>
    /// Used when no "Gold" key is saved and when ResetGameData clears gold. Awake applies it only
    /// when it is above 0.
    /// </summary>
    public int defaultGold = 100;
    /// <summary>
    /// Replaces the gold amount entirely whenever LoadMyData finds tutorial mode on.
    /// </summary>
    public int tutorialGold = 1000;
    #region About Upgrades
    [Header("About Upgrades")]
    public static ObscuredFloat myScore;
    /// <summary>
    /// SortingMyBestRecord keeps this list ascending and trims it to Enums.maxBestScorelistCount.
    /// OnGameFinish treats index 0, the smallest value, as the best record.
    /// </summary>
    public List<float> myBestScoreList = new List<float> ();
    public static ObscuredBool[] CharacterHatBought;
    public static ObscuredBool PrimePlayer;
    public static ObscuredBool[] PurchasedColumnList;
    /// <summary>
    /// Sizes PurchasedColumnList and the keys PurchasedColumnList0 through PurchasedColumnList3.
    /// </summary>
    private int maxPurchaseColumn = 4;
    /// <summary>
    /// LoadMyData overwrites this with playerObj.myHats.Length before sizing CharacterHatBought.
    /// </summary>
    private int maxHatList = 11;
    public static ObscuredBool NoADS;
    private int MissionCount = 12;
    /// <summary>
    /// Raised by AddCastleHitCount, saved by SaveMyStats, and cleared to 0 by ResetGameData.
    /// </summary>
    private int hitCastleCount;
    public static ObscuredBool[] MissionClearStats;
    public static ObscuredInt CurrentHatIndex = 0;

    /// <summary>
    /// ResetGameData sets all four of these equipment types back to DEFAULT.
    /// </summary>
    public static WeaponType myWeaponType = WeaponType.DEFAULT;
    public static SpeedType mySpeedType = SpeedType.DEFAULT;
    public static FoodType myFoodType = FoodType.DEFAULT;
    public static WatchType myWatchType = WatchType.DEFAULT;
    #endregion


    #region About Item Shop
    /// <summary>
    /// UpdateCoroutine scans this list every frame to decide whether the home exclamation icon
    /// shows. The per-category lists below are the ones initialized and rechecked.
    /// </summary>
    public ShopColumn[] allItemList;
    [Header("About Item Shop")]
    public ShopColumn[] PowerItemList;
    public ShopColumn[] SpeedItemList, TickItemList, TimeItemList;
    /// <summary>
    /// Parallel by index to the matching column lists. LoadMyData and ResetGameData allocate them
    /// with those lists' lengths.
    /// </summary>
    public static ObscuredBool[] SpeedItemBought, PowerItemBought, TickItemBought, TimeItemBought;
    #endregion

    #region About Pet Shop
    [Header("About Pet Shop")]
    public ShopColumn[] PET_Picker_ItemList;
    public ShopColumn[] PET_Attacker_ItemList, PET_Spiter_ItemList;
    /// <summary>
    /// Single column with no index. When it is bought, OnPlayerStartGame turns the shop button on.
    /// </summary>
    public ShopColumn PET_Keeper_ItemList;
    public static ObscuredBool[] PET_Picker_ItemBought, PET_Attacker_ItemBought, PET_Spiter_ItemBought;
    public static ObscuredBool PET_Keeper_ItemBought;
    #endregion

    #region Stats
    [Header("Stats")]
    public static ObscuredInt PLAYER_SPEED;
    /// <summary>
    /// PLAYER_TICKPOWER caps the combo at three times its value, and PLAYER_COIN_DELAY times 0.25 s
    /// is each spawned coin's delay. ResetGameData zeroes every stat here.
    /// </summary>
    public static ObscuredInt PLAYER_POWER, PLAYER_TICKPOWER, PLAYER_COIN_DELAY;
    public static ObscuredInt PET_PICKER_POWER, PET_ATTACKER_POWER, PET_SPITER_POWER;
    /// <summary>
    /// Number of pets of each type that OnPlayerStartGame spawns. These are saved and loaded as
    /// PET_*_COUNT keys.
    /// </summary>
    public static ObscuredInt PET_PICKER_COUNT, PET_ATTACKER_COUNT, PET_SPITER_COUNT;
    #endregion


    /// <summary>
    /// Static access point used by SpawnTextMesh and other code. Awake assigns it.
    /// </summary>
    public static GameManager Instance;
    /// <summary>
    /// Found once by the name "PoolingManager" on the first game start, then reused because it is
    /// static.
    /// </summary>
    public static Transform poolingManager = null;
    public _PickCoinText pickTextPrefab;
    /// <summary>
    /// mainCam is assigned in OnPlayerStartGame. Until then, CheckVisible returns false for every
    /// target.
    /// </summary>
    private Camera mainCam, UICam;


    #region About Level
    [Header("About Level")]
    private Transform blockParent;
    public _Castle EnemyCastleObject;
    [HideInInspector]
    public _Castle currentEnemyCastle;
    public ParticleSystem enemyGroundParticle;
    /// <summary>
    /// A new castle starts 15 units below this point and rises to it over 2 s.
    /// </summary>
    private Vector2 enemyCastleDefaultPosition = new Vector2(12.5f, 0f);
    /// <summary>
    /// Gates the work in UpdateCoroutine and CheckSunPosition and the castle icon logic. This file
    /// only reads it.
    /// </summary>
    public static bool GameStarted = false;
    #endregion


    #region DelegateChain
    /// <summary>
    /// Parameterless callbacks stored in static fields, so any code can invoke them without a
    /// GameManager reference.
    /// </summary>
    public delegate void DelegateChain();
    public static DelegateChain OnAwakeGame = null;
    /// <summary>
    /// OnEnable subscribes OnPlayerStartGame here and OnDisable removes it.
    /// </summary>
    public static DelegateChain OnStartGame = null;
    public static DelegateChain OnPlayerUpgrade = null;
    public static DelegateChain OnGameFinished = null;
    #endregion


    #region About Pet
    [Header("About Pet")]
    public _PlayerPet[] PetObj;
    /// <summary>
    /// Live pets of each tracked type, filled by SpawnPet. ResetPetList walks them, and replay or
    /// going home clears them.
    /// </summary>
    private List<_PlayerPet> AttackerList = new List<_PlayerPet>();
    private List<_PlayerPet> PickerList = new List<_PlayerPet>();
    private List<_PlayerPet> SpiterList = new List<_PlayerPet>();
    #endregion


    #region GOLDS
    [Header("GOLDS")]
    public Items[] theGolds;
    public Items[] spiterGolds;
    #endregion


    #region etc
    /// <summary>
    /// Refreshed every 0.5 s by CheckVisibleCoroutine. HomeIsShowing feeds the home icon logic in
    /// UpdateCoroutine.
    /// </summary>
    private bool CastleIsShowing, HomeIsShowing;
    public Transform ExclamationIcon, CastleExclamationIcon;
    #endregion

    #region About ChangeDay
    [Header("About ChangeDay")]
    public SpriteRenderer[] DAY_backGroundSky;
    public SpriteRenderer[] DAY_Ground;
    public SpriteRenderer DAY_Mountain;
    public SpriteRenderer[] NIGHT_backGroundSky;
    public SpriteRenderer[] NIGHT_Ground;
    public SpriteRenderer NIGHT_Mountain;
    public SpriteRenderer SunAndMoonObjectRender;
    public Transform SunAndMoonObjectTransform;
    public Sprite[] SunAndMoonTexture;
    public SpriteRenderer[] Clouds;
    /// <summary>
    /// Length in seconds of one day half or one night half. Both the watch fill and the sun's x
    /// position are fractions of it.
    /// </summary>
    public int ChangeDayCountMax;
    /// <summary>
    /// Seconds into the current half. CheckDayOrNight resets it to 0, and OnPlayerStartGame
    /// restores it from myScore.
    /// </summary>
    [HideInInspector] public float playtimeCount = 0f;
    /// <summary>
    /// Day number shown as "DAY n". It increases only on a night-to-day switch.
    /// </summary>
    public int playTimeDayCount = 1;
    [HideInInspector] public bool isNight = false;
    #endregion


    #region etc
    [Header("ETC")]
    public Color shopFadeColor;
    [HideInInspector] public _PlayerHero playerObj;
    #endregion

    #region Shop
    [Header("Shop")]
    public SpriteRenderer shopSprite;
    /// <summary>
    /// Index 1 is used for prime players and index 0 otherwise.
    /// </summary>
    public Sprite[] shopLevelPerSprite;
    #endregion

    #region Check Visible
    [Header("Check Visible")]
    public Transform ShopObject;
    #endregion
    /// <summary>
    /// Captured in OnPlayerStartGame after the sun is placed. CheckSunPosition bobs the sun 0.25
    /// units above and below it.
    /// </summary>
    private float defaultSunPosY;
    /// <summary>
    /// Mirrors TutorialMode on every frame of UpdateCoroutine.
    /// </summary>
    public bool testBool;
    /// <summary>
    /// Set by OnGameFinish. OnApplicationQuit uses it to choose between saving the run and wiping
    /// it.
    /// </summary>
    private bool deadPopupIsOn = false;
    #region About Shop Column
    public Color ShopColumnFadeOutColor;
    public Color ShopColumnFadeInColor;
    public ScrollColumnsManager ScrollManager;
    #endregion

    public Transform[] hittedParticleTransform;
    /// <summary>
    /// The sun travels from x = +20 at the start of a half to x = -20 at its end.
    /// </summary>
    private float SunOffset = 20f;
    #region Title Hat
    public RectTransform Title_GoldDorongNyong, Title_DorongNyong;
    public RectTransform[] Title_DorongNyongHatList;
    /// <summary>
    /// The title character swings back and forth between these anchored x positions.
    /// </summary>
    private float minLeft = -95;
    private float maxRight = 100f;
    #endregion


    void Awake()
    {
        // Keeps the visible world width constant. The size is 9 at a 16:9 aspect and grows as the
        // screen gets narrower.
        float appHeight = 9;
        float answerWidth = 1.77777777f;
        float compareWidth = Camera.main.aspect;

        float holeRatio = answerWidth / compareWidth;

        // Example: on a 4:3 screen the ratio is 1.7778 / 1.3333 = 1.3333, so the size becomes 12.
        // The width is then 2 × 12 × 1.3333 = 32 units, the same as 2 × 9 × 1.7778 at 16:9.
        Camera.main.orthographicSize = appHeight * holeRatio;

        if (defaultGold > 0)
            Gold = defaultGold;

        // A GameManager destroyed by an earlier scene load compares equal to null under Unity's
        // overloaded ==, so a reloaded scene assigns the new one.
        if (Instance == null)
        {
            Instance = this;
        }
        // Must come before the next line, because it looks up playerObj by name when the inspector
        // leaves it empty.
        SetDefaultApplicationSetting();
        CharacterHatBought = new ObscuredBool[playerObj.myHats.Length];
        // MissionClearStats is sized by MissionCount, not by the hat count; CheckMyMission indexes
        // it with the mission row, hat index minus 1.
        MissionClearStats = new ObscuredBool[MissionCount];

        // Connects to the game service here so the leaderboard submit in OnGameFinish can use it.
        SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.Connect();
        // Missing keys read as false. LoadMyData later reads the same keys again.
        PrimePlayer = ( ObscuredPrefs.HasKey("PrimePlayer") ) ? ObscuredPrefs.GetBool("PrimePlayer") : false;
        NoADS = ( ObscuredPrefs.HasKey("NoADS") ) ? ObscuredPrefs.GetBool("NoADS") : false;
        PurchasedColumnList = new ObscuredBool[maxPurchaseColumn];
        for (int i = 0; i < maxPurchaseColumn; i++) {
            PurchasedColumnList[i] = ( ObscuredPrefs.HasKey("PurchasedColumnList"+i) ) ? ObscuredPrefs.GetBool("PurchasedColumnList"+i) : false;
        }
        // The cross-marketing view opens only when ads are not removed and it has not already been
        // shown.
        if (!NoADS && !CrossMarketingManager.DidShowed)
        {
            CrossMarketingManager.Instance.show();
        }
    }
    #region OnEnable_OnDisable
    void OnEnable()
    {
        // Subscriptions are paired with removals in OnDisable, so a disabled or destroyed manager
        // is no longer called through the static delegates.
        OnStartGame += OnPlayerStartGame;
        OnGameFinished += OnGameFinish;
        if (blockParent == null)
            blockParent = GameObject.Find("BackGround").transform;
        // Started by string name because StopCoroutine with a string stops only coroutines that
        // were started with that same string, as OnDisable, ReplayOnPause and GoHome do.
        StartCoroutine("CheckVisibleCoroutine");
        StartCoroutine("UpdateCoroutine");
        StartCoroutine("CheckSunPosition");
    }

    void OnDisable()
    {
        OnStartGame -= OnPlayerStartGame;
        OnGameFinished -= OnGameFinish;
        StopCoroutine("CheckVisibleCoroutine");
        StopCoroutine("UpdateCoroutine");
        StopCoroutine("CheckSunPosition");
    }
    #endregion

    #region UpdateCoroutine
    /// <summary>
    /// Runs once per frame for the manager's whole enabled life. Each pass does work only while
    /// GameStarted is true.
    /// </summary>
    IEnumerator UpdateCoroutine()
    {
        while (true)
        {
            testBool = TutorialMode;
            if (GameStarted)
            {

                currentTickTime += Time.deltaTime * 1f;
                // With no counted hit for more than 2 s, the combo falls back to 0 and the castle
                // label shows "X0".
                if (currentTickTime > maxTickTime)
                {
                    currentTickLevel = 0;
                    currentTickTime = 0f;
                    if (currentEnemyCastle != null && currentEnemyCastle.levelTextMesh != null)
                    {
                        currentEnemyCastle.levelTextMesh.text = string.Format("X{0}", currentTickLevel);
                    }
                }

                // myScore is the total run time. It is saved as "myScore" and later rebuilt into
                // the day and half-cycle by OnPlayerStartGame.
                playtimeCount += Time.deltaTime * 1f;
                myScore += Time.deltaTime * 1f;

                // CheckDayOrNight flips the half and zeroes playtimeCount, so the fill computed
                // below restarts from 0. Passing true lets a night-to-day switch advance the day
                // number.
                if (playtimeCount > ChangeDayCountMax)
                {
                    
                    CheckDayOrNight(true);
                }

                // Example: 15 s into a 30 s half gives a fill of 0.5.
                float progressRatio = playtimeCount / ChangeDayCountMax;
                UIManager.Instance.WatchProgress.fillAmount = progressRatio;

                // Counts columns that are neither bought nor marked buyable-false.
                int buyableCount = 0;
                foreach (ShopColumn item in allItemList)
                {
                    if (!item.isBought && item.canBuy)
                    {
                        buyableCount++;
                    }
                }
                // The home icon shows only when something is buyable, the home is off-screen, and
                // the hero is not touching the home. Every other case hides it. The
                // activeInHierarchy checks avoid calling SetActive when the state would not
                // change.
                if (buyableCount > 0)
                {
                    if (!HomeIsShowing)
                    {
                        if (!playerObj.isCollWithHome)
                        {
                            if (!ExclamationIcon.gameObject.activeInHierarchy)
                            {
                                ExclamationIcon.gameObject.SetActive(true);
                            }
                        }
                        else
                        {
                            if (ExclamationIcon.gameObject.activeInHierarchy)
                            {
                                ExclamationIcon.gameObject.SetActive(false);
                            }
                        }
                    }
                    else
                    {
                        if (ExclamationIcon.gameObject.activeInHierarchy)
                        {
                            ExclamationIcon.gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    if (ExclamationIcon.gameObject.activeInHierarchy)
                    {
                        ExclamationIcon.gameObject.SetActive(false);
                    }
                }





            }
            yield return null;
        }
    }
    #endregion

    #region CheckSunPositionCoroutine
    /// <summary>
    /// Ticks once per second. isDowned flips every tick even before the game starts, so the bob
    /// direction simply alternates.
    /// </summary>
    IEnumerator CheckSunPosition()
    {
        float delayTime = 1f;
        WaitForSeconds sec = new WaitForSeconds(delayTime);
        float maxDistance = SunOffset * 2;
        bool isDowned = false;
        float bounceOffset = .25f;
        while (true)
        {
            yield return sec;
            isDowned = !isDowned;
            if (GameStarted)
            {
                // Example: 15 s into a 30 s half gives 1 - 0.5 = 0.5, so targetX = 40 × 0.5 - 20 =
                // 0, the middle of the path.
                float durationTime = 1 - (playtimeCount / ChangeDayCountMax);
                float targetX = maxDistance * durationTime - SunOffset;
                // Each tween lasts exactly the 1 s wait, so consecutive tweens chain end to start
                // and the sun appears to move continuously.
                SunAndMoonObjectTransform.DOMoveX(targetX, delayTime).SetEase(Ease.Linear);
                // Alternates between 0.25 units below and above defaultSunPosY with sine easing,
                // giving a bob every second.
                SunAndMoonObjectTransform.DOLocalMoveY(isDowned ? (defaultSunPosY - bounceOffset) : (defaultSunPosY + bounceOffset), delayTime).SetEase(Ease.InOutSine);
            }
        }
    }
    #endregion

    #region CheckVisibleCoroutine
    /// <summary>
    /// The castle icon shows only while the game has started and the current castle is off-screen.
    /// Both branches taken when the castle is visible hide it.
    /// </summary>
    IEnumerator CheckVisibleCoroutine()
    {
        WaitForSeconds sec = new WaitForSeconds(0.5f);
        while (true)
        {
            HomeIsShowing = CheckVisible(ShopObject);
            if (currentEnemyCastle != null)
            {

                // Only the castle's transform position is tested, not its sprite bounds.
                CastleIsShowing = CheckVisible(currentEnemyCastle.myTransform);
            }
            else
            {
                CastleIsShowing = false;
            }
            if (CastleIsShowing)
            {
                if (GameStarted)
                {
                    CastleExclamationIcon.gameObject.SetActive(false);
                }
                else
                {
                    CastleExclamationIcon.gameObject.SetActive(false);
                }
            }
            else
            {
                if (GameStarted)
                {
                    CastleExclamationIcon.gameObject.SetActive(true);
                }
                else
                {
                    CastleExclamationIcon.gameObject.SetActive(false);
                }
            }
            yield return sec;
        }
    }
    #endregion
    /// <summary>
    /// Switches to the other half. Only the night-to-day switch can increment playTimeDayCount, and
    /// only when addPlayTimeDayCount is true.
    /// </summary>
    private void CheckDayOrNight(bool addPlayTimeDayCount)
    {
        if (!isNight)
        {
            SetDayOrNight(true, 1f, false);
            UIManager.Instance.SetWatch(true);
        }
        else
        {
            SetDayOrNight(false, 1f, false);

            if (addPlayTimeDayCount)
                playTimeDayCount++;
            UIManager.Instance.SetWatch(false);
        }
        SunAndMoonObjectRender.sprite = SunAndMoonTexture[isNight ? 1 : 0];
        // Killing the running tweens first stops CheckSunPosition's last tween from dragging the
        // sun back after it is reset to the right edge, at x = SunOffset and y = 8.
        SunAndMoonObjectTransform.DOKill();
        SunAndMoonObjectTransform.transform.position = new Vector2(SunOffset, 8f);
        UIManager.Instance.DayText.text = string.Format("DAY {0}", playTimeDayCount);
        // Zeroing this restarts the watch fill and the sun path for the new half.
        playtimeCount = 0f;
    }

    /// <summary>
    /// When toNight is true this fades to night and sets isNight; when false it fades to day. Fades use
    /// SetUpdate(true), so they run on unscaled time even while timeScale is 0, but the cloud fades
    /// do not.
    /// </summary>
    public void SetDayOrNight(bool toNight, float durationTime, bool setStringOnStart)
    {
        if (toNight)
        {
            // Indexes 0 and 1 are hard-coded, so each sky and ground array needs at least two
            // entries.
            DAY_backGroundSky[0].DOFade(0, durationTime).SetUpdate(true);
            DAY_backGroundSky[1].DOFade(0, durationTime).SetUpdate(true);
            DAY_Ground[0].DOFade(0, durationTime).SetUpdate(true);
            DAY_Ground[1].DOFade(0, durationTime).SetUpdate(true);
            DAY_Mountain.DOFade(0, durationTime).SetUpdate(true);
            NIGHT_backGroundSky[0].DOFade(1, durationTime).SetUpdate(true);
            NIGHT_backGroundSky[1].DOFade(1, durationTime).SetUpdate(true);
            NIGHT_Ground[0].DOFade(1, durationTime).SetUpdate(true);
            NIGHT_Ground[1].DOFade(1, durationTime).SetUpdate(true);
            NIGHT_Mountain.DOFade(1, durationTime).SetUpdate(true);
            isNight = true;
            for (int i = 0; i < Clouds.Length; i++)
            {
                Clouds[i].DOFade(0, durationTime);
            }
        }
        else
        {
            NIGHT_backGroundSky[0].DOFade(0, durationTime).SetUpdate(true);
            NIGHT_backGroundSky[1].DOFade(0, durationTime).SetUpdate(true);
            NIGHT_Ground[0].DOFade(0, durationTime).SetUpdate(true);
            NIGHT_Ground[1].DOFade(0, durationTime).SetUpdate(true);
            NIGHT_Mountain.DOFade(0, durationTime).SetUpdate(true);
            DAY_backGroundSky[0].DOFade(1, durationTime).SetUpdate(true);
            DAY_backGroundSky[1].DOFade(1, durationTime).SetUpdate(true);
            DAY_Ground[0].DOFade(1, durationTime).SetUpdate(true);
            DAY_Ground[1].DOFade(1, durationTime).SetUpdate(true);
            DAY_Mountain.DOFade(1, durationTime).SetUpdate(true);
            isNight = false;
            for (int i = 0; i < Clouds.Length; i++)
            {
                Clouds[i].DOFade(1, durationTime);
            }
        }

        // OnPlayerStartGame passes true so the day label is correct right after a restore.
        // CheckDayOrNight passes false and writes the label itself.
        if (setStringOnStart)
        {
            UIManager.Instance.DayText.text = string.Format("DAY {0}", playTimeDayCount);
        }
    }
    /// <summary>
    /// Clears the finished-run flag. Falls back to finding the hero by the name "Player_Hero" when
    /// the inspector leaves playerObj empty.
    /// </summary>
    private void SetDefaultApplicationSetting()
    {
        deadPopupIsOn = false;
        if (playerObj == null)
            playerObj = GameObject.Find("Player_Hero").GetComponent<_PlayerHero>();
    }
    #region Spawn TextMesh
    /// <summary>
    /// Spawns a pooled floating number at pos offset by xOffset and yOffset. Index 0 gives yellow
    /// "+n" text with a random tilt. Index 1 gives red "-n" text with no tilt. Both target a y one
    /// unit above the spawn point.
    /// </summary>
    public static void SpawnTextMesh(int index, Vector2 pos, int parameter, float xOffset, float yOffset)
    {
        var Pos = new Vector2(pos.x + xOffset, pos.y + yOffset);
        _PickCoinText thisText = EZ_PoolManager.Spawn(Instance.pickTextPrefab.transform, Pos, Quaternion.identity).GetComponent<_PickCoinText>();
        switch (index)
        {
            case 0:
                thisText.InitText(Color.yellow, Quaternion.Euler(0, 0, ranZReturn()), thisText.transform.position.y + 1f, .5f, new Vector2(.2f, .2f), 0.5f, parameter, "+{0}");
                break;
            case 1:
                thisText.InitText(Color.red, Quaternion.Euler(0, 0, 0), thisText.transform.position.y + 1f, .5f, new Vector2(.2f, .2f), 1f, parameter, "-{0}");
                break;
        }
    }
    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so z is 0, 1 or 2. Each tilt of
    /// -15°, 0° or 15° is therefore equally likely.
    /// </summary>
    static float ranZReturn()
    {
        int z = Random.Range(0, 3);
        float r = 0f;
        switch (z)
        {
            case 0:
                r = -15f;
                break;
            case 1:
                r = 0;
                break;
            case 2:
                r = 15f;
                break;
        }
        return r;
    }
    #endregion
    /// <summary>
    /// Index 0 to 3 chooses the x spawn range, and PetObj must hold a prefab at that index. Only
    /// indexes 0 to 2 are recorded in a pet list, so ResetPetList never reaches an index-3 pet.
    /// </summary>
    public void SpawnPet(int index)
    {
        Vector2 defaultPos = Vector2.zero;
        switch (index)
        {
            case 0:
                defaultPos = new Vector2(Random.Range(0f, 1.5f), 1f);
                break;
            case 1:
                defaultPos = new Vector2(Random.Range(-7.5f, 2.5f), 1f);
                break;
            case 2:
                defaultPos = new Vector2(Random.Range(-12.5f, 11f), 1f);
                break;
            case 3:
                defaultPos = new Vector2(-15.5f, 1f);
                break;
        }
        // Pets come from the pool, so InitPet runs on every spawn to set the pet up for its type
        // index.
        _PlayerPet thispet = EZ_PoolManager.Spawn(PetObj[index].transform, defaultPos, Quaternion.identity).GetComponent<_PlayerPet>();
        thispet.InitPet(index);
        switch (index)
        {
            case 0:
                PickerList.Add(thispet);
                break;
            case 1:
                AttackerList.Add(thispet);
                break;
            case 2:
                SpiterList.Add(thispet);
                break;
        }
    }
    void OnPlayerStartGame()
    {
        ADManager.Instance.SpawnBanner ();

        // A score of 0 means a fresh run, which starts on day 1 in daylight.
        if (myScore != 0f)
        {
            float overTemp = myScore;
            int totalDayCount = 1;
            // totalDayCount counts full day-plus-night cycles (2 × ChangeDayCountMax each),
            // starting from day 1. The 30 s added to dayCount is one half-cycle (ChangeDayCountMax
            // is 30), so dayresult numbers the current half from 1, odd a day and even a night, and
            // dayCount ends as the time into it. Example: myScore 100 is dayresult 4 (the second
            // night) and 10 s into it, on day 2.
            float dayCount = myScore + 30;
            int dayresult = 0;
            while (overTemp >= ChangeDayCountMax * 2)
            {
                overTemp -= ChangeDayCountMax * 2;
                totalDayCount += 1;
            }
            while (dayCount > ChangeDayCountMax)
            {
                dayCount -= ChangeDayCountMax;
                dayresult += 1;
            }
            // The restored clock resumes partway into the half, so the watch fill and sun position
            // set further down start from the saved point.
            playtimeCount = dayCount;
            playTimeDayCount = totalDayCount;
            // When ChangeDayCountMax equals the 30 added above, any positive score makes dayCount
            // exceed it. The first loop then runs at least once, so dayresult is at least 1.
            if (dayresult > 0)
            {
                // An even dayresult is a night half.
                bool isNightHalf = ((dayresult % 2) == 0);
                SetDayOrNight(isNightHalf, 0f, true);
                UIManager.Instance.SetWatch(isNightHalf);
                isNight = isNightHalf;
            }
            else
            {
                SetDayOrNight(false, 0f, true);
                UIManager.Instance.SetWatch(false);
                isNight = false;
            }

        }
        else
        {
            SetDayOrNight(false, 0f, true);
            UIManager.Instance.SetWatch(false);
            isNight = false;
        }
        UIManager.Instance.DayText.text = string.Format("DAY {0}", playTimeDayCount);
        SunAndMoonObjectRender.sprite = SunAndMoonTexture[isNight ? 1 : 0];
        #region Check Bought Item
        // Each column receives its index and its saved bought flag. The bought arrays are sized
        // from these same lists, so the indexes line up.
        for (int i = 0; i < SpeedItemList.Length; i++)
        {
            SpeedItemList[i].Init(i, SpeedItemBought[i]);
        }
        for (int i = 0; i < PowerItemList.Length; i++)
        {
            PowerItemList[i].Init(i, PowerItemBought[i]);
        }
        for (int i = 0; i < TickItemList.Length; i++)
        {
            TickItemList[i].Init(i, TickItemBought[i]);
        }
        for (int i = 0; i < TimeItemList.Length; i++)
        {
            TimeItemList[i].Init(i, TimeItemBought[i]);
        }
        #endregion

        #region Check Bought Pet
        for (int i = 0; i < PET_Picker_ItemList.Length; i++)
        {
            PET_Picker_ItemList[i].Init(i, PET_Picker_ItemBought[i]);
        }
        for (int i = 0; i < PET_Attacker_ItemList.Length; i++)
        {
            PET_Attacker_ItemList[i].Init(i, PET_Attacker_ItemBought[i]);
        }
        for (int i = 0; i < PET_Spiter_ItemList.Length; i++)
        {
            PET_Spiter_ItemList[i].Init(i, PET_Spiter_ItemBought[i]);
        }
        // The keeper column is a single item, so it uses index 0 and the single flag.
        PET_Keeper_ItemList.Init(0, PET_Keeper_ItemBought);
        if (PET_Keeper_ItemBought)
            UIManager.Instance.SetShopButton(true);
        #endregion

        if (poolingManager == null)
            poolingManager = GameObject.Find("PoolingManager").transform;

        if (mainCam == null)
            mainCam = Camera.main;

        // Places the hero before the pets and castle are spawned.
        playerObj.transform.position = playerPositionOnStart;

        // Respawns as many pets of each type as were saved. The loop bound reads the ObscuredInt
        // through its implicit int conversion.
        for (int i = 0; i < PET_PICKER_COUNT; i++)
        {
            SpawnPet(0);
        }
        for (int i = 0; i < PET_ATTACKER_COUNT; i++)
        {
            SpawnPet(1);
        }
        for (int i = 0; i < PET_SPITER_COUNT; i++)
        {
            SpawnPet(2);
        }
        float progressRatio = playtimeCount / ChangeDayCountMax;
        UIManager.Instance.WatchProgress.fillAmount = progressRatio;
        UIManager.Instance.IngameTimeFormatSeconds();
        // Snapshots the stored best-record values at start so OnGameFinish can write them back.
        // Each stays 0 when its key is absent.
        if (ObscuredPrefs.HasKey("BESTRECORDONE"))
            beforeRecordOne = ObscuredPrefs.GetFloat("BESTRECORDONE");
        if (ObscuredPrefs.HasKey("BESTRECORDTWO"))
            beforeRecordTwo = ObscuredPrefs.GetFloat("BESTRECORDTWO");
        // Uses the same formula as CheckSunPosition to put the sun at its restored x right away,
        // instead of waiting for the first one-second tick.
        float maxDistance = SunOffset * 2;
        float durationTime = 1 - (playtimeCount / ChangeDayCountMax);
        float targetX = maxDistance * durationTime - SunOffset;
        SunAndMoonObjectTransform.transform.position = new Vector2(targetX, 8f);
        // Snaps the scale to zero, then pops the sun in over 1 s with an OutBack overshoot.
        SunAndMoonObjectTransform.DOScale(Vector3.zero, 0f).OnComplete(()=> {
            SunAndMoonObjectTransform.DOScale(Vector3.one, 1f).SetEase(Ease.OutBack);
        });
        // Read after the sun was set to y = 8, so the bob in CheckSunPosition centres on that
        // height.
        defaultSunPosY = SunAndMoonObjectTransform.position.y;
        CastleExclamationIcon.gameObject.SetActive(false);

        ExclamationIcon.gameObject.SetActive(false);
        if (TutorialMode)
        {
            // A tutorial run always begins at step 1 with the first tutorial animation.
            tutorialSteps = TutotialSteps.STEP_1;
            UIManager.Instance.SetTutorialAnimation(0);
        }
        shopSprite.sprite = PrimePlayer ? shopLevelPerSprite[1] : shopLevelPerSprite[0];


        // Runs last, so the castle spawns after the hero, pets and day state are in place.
        SpawnStage();

    }



    /// <summary>
    /// Any previous castle is destroyed after 5 s, not at once. The new castle is instantiated,
    /// placed 15 units below its resting point, and risen over 2 s.
    /// </summary>
    public void SpawnStage()
    {
        if (currentEnemyCastle != null)
        {
            Destroy(currentEnemyCastle.gameObject, 5f);
        }
        _Castle enemyCastleObj = Instantiate(EnemyCastleObject, Vector2.zero, Quaternion.identity);
        currentEnemyCastle = enemyCastleObj;
        enemyCastleObj.transform.localPosition = new Vector2(enemyCastleDefaultPosition.x, enemyCastleDefaultPosition.y - 15);
        enemyCastleObj.transform.DOLocalMoveY(enemyCastleDefaultPosition.y, 2f).OnStart(()=> {
            // Ground particles emit at rate 50 while the castle rises. isGrowing stays true on
            // every tween update, and both return to rest (0 emission, false) when the rise
            // completes.
            SetParticleEmission(enemyGroundParticle, 50);
        }).OnUpdate(()=> {
            enemyCastleObj.isGrowing = true;
        }).OnComplete(()=> {
            enemyCastleObj.isGrowing = false;
            SetParticleEmission(enemyGroundParticle, 0);
        });
        // Stats are initialized immediately, while the rise is still in progress.
        enemyCastleObj.InitCastleStatsOnSpawn(blockParent, 1, enemyCastleDefaultPosition, TutorialMode);
    }
    /// <summary>
    /// Particle modules are struct views, so the rate curve is copied out, its constantMax changed,
    /// and the curve assigned back. Otherwise the change would not reach the system.
    /// </summary>
    public static void SetParticleEmission(ParticleSystem particleObj, float emissionRate)
    {
        var emission = particleObj.emission;
        var rate = emission.rate;
        rate.constantMax = emissionRate;
        emission.rate = rate;
    }

    /// <summary>
    /// Must be started with StartCoroutine. It yields one frame at a time until the async scene
    /// load reports done.
    /// </summary>
    public IEnumerator ChangeScene(string name)
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(name);
        while (!async.isDone)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Counts a hit toward the combo, then spawns the coins for the current level. Example with
    /// PLAYER_TICKPOWER 1: the cap is 3, hits 3, 6 and 9 (each in a later frame, within 2 s of the
    /// last) raise the level to 1, 2 and 3, and further hits stay at 3.
    /// </summary>
    public void SpawnGold(Vector2 Pos)
    {
        if(currentTickTime >0)
        {
            currentHitCount++;
            if(currentHitCount >= TickhitCountMax)
            {
                // With PLAYER_TICKPOWER at 0 the cap is 0, so the level never leaves 0.
                int limitedLevel = PLAYER_TICKPOWER * 3;
                currentTickLevel += 1;
                if (currentTickLevel >= limitedLevel) { currentTickLevel = limitedLevel; }
                currentHitCount = 0;

            }
            currentTickTime = 0;
        }

        int maxLen = tickCoinLevels.Length;
        // Second clamp so the level can never index past the configured coin levels, whatever the
        // tick power allows.
        if (currentTickLevel >= maxLen) { currentTickLevel = maxLen - 1; }

        int arrLen = tickCoinLevels[currentTickLevel].levels.Length;
        // Unlike UpdateCoroutine, this reads currentEnemyCastle without a null check, so a castle
        // must exist when gold spawns.
        if (currentEnemyCastle.levelTextMesh != null)
        {
            currentEnemyCastle.levelTextMesh.text = string.Format("X{0}", currentTickLevel);
        }
        for (int i = 0; i < arrLen; i++)
        {
            Items thisCoin = EZ_PoolManager.Spawn(theGolds[tickCoinLevels[currentTickLevel].levels[i]].transform, Pos, Quaternion.identity).GetComponent<Items>();
            // Example: PLAYER_COIN_DELAY 2 gives each coin a 0.5 s delay.
            thisCoin.InitDelay(returnCoinDelay(PLAYER_COIN_DELAY));
            thisCoin.Shoot();
            // Coins spawned during tutorial step 2 are remembered so SetOffEatMe can later clear
            // their marker.
            if (tutorialSteps == TutotialSteps.STEP_2)
            {
                eatMeCoins.Add(thisCoin);
            }
        }
    }
    float returnCoinDelay(int index)
    {
        return 0.25f * index;
    }
    /// <summary>
    /// lev indexes spiterGolds directly. The coin uses the same delay rule as SpawnGold but fires
    /// through SpiterShoot.
    /// </summary>
    public void SpawnSpiterCoin(Vector2 pos, int lev)
    {
        Items thisCoin = EZ_PoolManager.Spawn(spiterGolds[lev].transform, pos, Quaternion.identity).GetComponent<Items>();
        thisCoin.InitDelay(returnCoinDelay(PLAYER_COIN_DELAY));
        thisCoin.SpiterShoot();
    }

    /// <summary>
    /// Asks every per-category column, including the keeper, to re-evaluate whether it can be
    /// bought.
    /// </summary>
    public void CheckShoplItemCanBuy()
    {
        foreach (ShopColumn item in SpeedItemList)
        {
            item.CheckCanBuy();
        }
        foreach (ShopColumn item in PowerItemList)
        {
            item.CheckCanBuy();
        }
        foreach (ShopColumn item in TickItemList)
        {
            item.CheckCanBuy();
        }
        foreach (ShopColumn item in TimeItemList)
        {
            item.CheckCanBuy();
        }
        foreach (ShopColumn item in PET_Picker_ItemList)
        {
            item.CheckCanBuy();
        }
        foreach (ShopColumn item in PET_Attacker_ItemList)
        {
            item.CheckCanBuy();
        }
        foreach (ShopColumn item in PET_Spiter_ItemList)
        {
            item.CheckCanBuy();
        }
        PET_Keeper_ItemList.CheckCanBuy();
    }
    #region On Game Finish
    /// <summary>
    /// Marks the run as finished before anything else, which makes OnApplicationQuit wipe the run
    /// data. In tutorial mode nothing else happens.
    /// </summary>
    public void OnGameFinish()
    {
        deadPopupIsOn = true;
        if (!TutorialMode)
        {
            bool checkBool = false;
            // The list is ascending after sorting, so index 0 is the smallest score kept, which
            // this method treats as the best.
            myBestScoreList.Add (myScore);
            SortingMyBestRecord();
            float worldRecordCheck = ObscuredPrefs.HasKey ("WorldRecord") ? ObscuredPrefs.GetFloat ("WorldRecord") : UIManager.Instance.defaultWorldRecord;
            // The world record is overwritten when the best score is at or below the stored value,
            // or at or below UIManager's default when no value is stored.
            if (myBestScoreList [0] <= worldRecordCheck) {
                ObscuredPrefs.SetFloat ("WorldRecord", myBestScoreList [0]);
            }
            // The list now contains this score, so myScore <= list[0] means this run is the new
            // best. The two record keys are then rewritten with the values captured at game start.
            if (ObscuredPrefs.HasKey("BESTRECORDONE") && ObscuredPrefs.HasKey("BESTRECORDTWO") && myScore <= myBestScoreList [0])
            {
                ObscuredPrefs.DeleteKey ("BESTRECORDONE");
                ObscuredPrefs.DeleteKey ("BESTRECORDTWO");
                ObscuredPrefs.SetFloat ("BESTRECORDONE", beforeRecordOne);
                ObscuredPrefs.SetFloat ("BESTRECORDTWO", beforeRecordTwo);
            }
            if (!checkBool)
            {
                // Converts to a whole number for the leaderboard. Example: a best of 95.5 s is
                // submitted as 95500.
                float leaderboardScore = myBestScoreList.Count > 0 ? myBestScoreList[0] : 1000f;
                leaderboardScore *= 1000f;
                SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.SubmitScore ("leaderboard_bestrecord", ( long )leaderboardScore);
                checkBool = true;
            }


            SoundManager.Instance.OnCastleDestroy();
            CountADMob();
            CheckMyMission();
            // Persists only the data that survives ResetGameData, after CheckMyMission has set any
            // new mission and hat flags.
            SaveNoDeleteDatas();
        }
    }
    #endregion
    #region DataSave_Load
    /// <summary>
    /// Allocates the bought arrays from the current list lengths, so saved flags beyond those
    /// lengths are ignored. Missing keys default to false or 0.
    /// </summary>
    public void LoadMyData()
    {
        SpeedItemBought = new ObscuredBool[SpeedItemList.Length];
        PowerItemBought = new ObscuredBool[PowerItemList.Length];
        TickItemBought = new ObscuredBool[TickItemList.Length];
        TimeItemBought = new ObscuredBool[TimeItemList.Length];
        PET_Picker_ItemBought = new ObscuredBool[PET_Picker_ItemList.Length];
        PET_Attacker_ItemBought = new ObscuredBool[PET_Attacker_ItemList.Length];
        PET_Spiter_ItemBought = new ObscuredBool[PET_Spiter_ItemList.Length];

        maxHatList = playerObj.myHats.Length;
        CharacterHatBought = new ObscuredBool[maxHatList];

        #region Datas which is not{Should} to be deleted(except resetAll)
        myScore = ( ObscuredPrefs.HasKey("myScore") ) ? ObscuredPrefs.GetFloat("myScore") : 0f;
        // Entries are appended to whatever the list already holds. A gap in the saved keys is
        // skipped rather than filled.
        for (int i = 0; i < Enums.maxBestScorelistCount; i++)
        {
            if(ObscuredPrefs.HasKey ("myBestScoreList" + i))
                myBestScoreList.Add (ObscuredPrefs.GetFloat ("myBestScoreList" + i));
        }
        CurrentHatIndex = ( ObscuredPrefs.HasKey("CurrentHatIndex") ) ? ObscuredPrefs.GetInt("CurrentHatIndex") : 0;
        hitCastleCount = (ObscuredPrefs.HasKey("hitCastleCount")) ? ObscuredPrefs.GetInt("hitCastleCount") : 0;
        PrimePlayer = ( ObscuredPrefs.HasKey("PrimePlayer") ) ? ObscuredPrefs.GetBool("PrimePlayer") : false;
        for (int i = 0; i < PurchasedColumnList.Length; i++) {
            PurchasedColumnList[i] = ( ObscuredPrefs.HasKey("PurchasedColumnList"+i) ) ? ObscuredPrefs.GetBool("PurchasedColumnList"+i) : false;
        }
        NoADS = ( ObscuredPrefs.HasKey("NoADS") ) ? ObscuredPrefs.GetBool("NoADS") : false;

        // With no saved key, tutorial mode defaults to on, so a first launch plays the tutorial.
        TutorialMode = ( ObscuredPrefs.HasKey("TutorialMode") ) ? ObscuredPrefs.GetBool("TutorialMode") : true;
        #endregion

        #region etc Datas which can be deleted
        if(!TutorialMode)
            Gold = ( ObscuredPrefs.HasKey("Gold") ) ? ObscuredPrefs.GetInt("Gold") : defaultGold;
        else
            Gold = tutorialGold;
        // MissionClearStats must already be allocated, which Awake does.
        for (int i = 0; i < MissionClearStats.Length; i++)
        {
            MissionClearStats[i] = (ObscuredPrefs.HasKey("MissionClearStats" + i)) ? ObscuredPrefs.GetBool("MissionClearStats" + i) : false;
        }
        #endregion

        #region Weapons
        for (int i = 0; i < SpeedItemBought.Length; i++)
        {
            SpeedItemBought[i] = ( ObscuredPrefs.HasKey("SpeedItemBought" + i) ) ? ObscuredPrefs.GetBool("SpeedItemBought" + i) : false;
        }
        for (int i = 0; i < PowerItemBought.Length; i++)
        {
            PowerItemBought[i] = ( ObscuredPrefs.HasKey("PowerItemBought" + i) ) ? ObscuredPrefs.GetBool("PowerItemBought" + i) : false;
        }
        for (int i = 0; i < TickItemBought.Length; i++)
        {
            TickItemBought[i] = ( ObscuredPrefs.HasKey("TickItemBought" + i) ) ? ObscuredPrefs.GetBool("TickItemBought" + i) : false;
        }
        for (int i = 0; i < TimeItemBought.Length; i++)
        {
            TimeItemBought[i] = ( ObscuredPrefs.HasKey("TimeItemBought" + i) ) ? ObscuredPrefs.GetBool("TimeItemBought" + i) : false;
        }
        #endregion

        #region Pet
        for (int i = 0; i < PET_Picker_ItemBought.Length; i++)
        {
            PET_Picker_ItemBought[i] = ( ObscuredPrefs.HasKey("PET_Picker_ItemBought" + i) ) ? ObscuredPrefs.GetBool("PET_Picker_ItemBought" + i) : false;
        }
        for (int i = 0; i < PET_Attacker_ItemBought.Length; i++)
        {
            PET_Attacker_ItemBought[i] = ( ObscuredPrefs.HasKey("PET_Attacker_ItemBought" + i) ) ? ObscuredPrefs.GetBool("PET_Attacker_ItemBought" + i) : false;
        }
        for (int i = 0; i < PET_Spiter_ItemBought.Length; i++)
        {
            PET_Spiter_ItemBought[i] = ( ObscuredPrefs.HasKey("PET_Spiter_ItemBought" + i) ) ? ObscuredPrefs.GetBool("PET_Spiter_ItemBought" + i) : false;
        }

        #endregion

        #region Hats
        for (int i = 0; i < maxHatList; i++)
        {
            // Hat 0 is always owned, whatever is stored under its key.
            if (i == 0)
            {
                CharacterHatBought [0] = true;
            }
            else
            {
                CharacterHatBought [i] = (ObscuredPrefs.HasKey ("CharacterHatBought" + i)) ? ObscuredPrefs.GetBool ("CharacterHatBought" + i) : false;
            }
        }
        #endregion

        PET_Keeper_ItemBought = ( ObscuredPrefs.HasKey("PET_Keeper_ItemBought") ) ? ObscuredPrefs.GetBool("PET_Keeper_ItemBought") : false;

        PET_PICKER_COUNT = ( ObscuredPrefs.HasKey("PET_PICKER_COUNT") ) ? ObscuredPrefs.GetInt("PET_PICKER_COUNT") : 0;
        PET_ATTACKER_COUNT = ( ObscuredPrefs.HasKey("PET_ATTACKER_COUNT") ) ? ObscuredPrefs.GetInt("PET_ATTACKER_COUNT") : 0;
        PET_SPITER_COUNT = ( ObscuredPrefs.HasKey("PET_SPITER_COUNT") ) ? ObscuredPrefs.GetInt("PET_SPITER_COUNT") : 0;
    }
    /// <summary>
    /// Writes only the data that ResetGameData leaves in place: best scores, mission flags,
    /// selected hat, prime status, purchased columns and the no-ads flag. It then flushes to
    /// storage.
    /// </summary>
    public void SaveNoDeleteDatas()
    {
        for (int i = 0; (i < myBestScoreList.Count); i++)
        {
            ObscuredPrefs.SetFloat ("myBestScoreList"+i, myBestScoreList [i]);
        }
        for (int i = 0; i < MissionClearStats.Length; i++) {
            ObscuredPrefs.SetBool ("MissionClearStats" + i, MissionClearStats [i]);
        }
        ObscuredPrefs.SetInt ("CurrentHatIndex", CurrentHatIndex);
        ObscuredPrefs.SetBool ("PrimePlayer", PrimePlayer);
        for (int i = 0; i < PurchasedColumnList.Length; i++) {
            ObscuredPrefs.SetBool ("PurchasedColumnList" + i, PurchasedColumnList [i]);
        }
        ObscuredPrefs.SetBool ("NoADS", NoADS);
        ObscuredPrefs.Save ();
    }
    /// <summary>
    /// Full snapshot of the run in progress. The null checks allow saving even when the bought
    /// arrays were never allocated.
    /// </summary>
    public void SaveMyStats()
    {
        #region basic
        ObscuredPrefs.SetFloat("myScore", myScore);
        ObscuredPrefs.SetInt("Gold", Gold);
        ObscuredPrefs.SetInt ("CurrentHatIndex", CurrentHatIndex);
        ObscuredPrefs.SetInt ("hitCastleCount", hitCastleCount);
        ObscuredPrefs.SetBool ("PrimePlayer", PrimePlayer);
        for (int i = 0; i < PurchasedColumnList.Length; i++) {
            ObscuredPrefs.SetBool ("PurchasedColumnList" + i, PurchasedColumnList [i]);
        }
        ObscuredPrefs.SetBool ("NoADS", NoADS);
        #endregion

        #region Enemies
        // The castle's current HP is saved only when a castle exists.
        if (currentEnemyCastle != null)
        {
            ObscuredPrefs.SetFloat("ENEMY_HP", currentEnemyCastle.Current_HP);
        }
        #endregion

        #region If have
        if (SpeedItemBought != null)
        {
            for (int i = 0; i < SpeedItemBought.Length; i++)
            {
                ObscuredPrefs.SetBool("SpeedItemBought" + i, SpeedItemBought[i]);
            }
        }
        if (PowerItemBought != null)
        {
            for (int i = 0; i < PowerItemBought.Length; i++)
            {
                ObscuredPrefs.SetBool("PowerItemBought" + i, PowerItemBought[i]);
            }
        }
        if (TickItemBought != null)
        {
            for (int i = 0; i < TickItemBought.Length; i++)
            {
                ObscuredPrefs.SetBool("TickItemBought" + i, TickItemBought[i]);
            }
        }
        if (TimeItemBought != null)
        {
            for (int i = 0; i < TimeItemBought.Length; i++)
            {
                ObscuredPrefs.SetBool("TimeItemBought" + i, TimeItemBought[i]);
            }
        }
        #endregion

        #region Pet
        if (PET_Picker_ItemBought != null)
        {
            for (int i = 0; i < PET_Picker_ItemBought.Length; i++)
            {
                ObscuredPrefs.SetBool("PET_Picker_ItemBought" + i, PET_Picker_ItemBought[i]);
            }
        }
        if (PET_Attacker_ItemBought != null)
        {

            for (int i = 0; i < PET_Attacker_ItemBought.Length; i++)
            {
                ObscuredPrefs.SetBool("PET_Attacker_ItemBought" + i, PET_Attacker_ItemBought[i]);
            }
        }
        if (PET_Spiter_ItemBought != null)
        {
            for (int i = 0; i < PET_Spiter_ItemBought.Length; i++)
            {
                ObscuredPrefs.SetBool("PET_Spiter_ItemBought" + i, PET_Spiter_ItemBought[i]);
            }
        }
        #endregion
        if (CharacterHatBought != null)
        {
            for (int i = 0; i < CharacterHatBought.Length; i++)
            {
                ObscuredPrefs.SetBool ("CharacterHatBought" + i, CharacterHatBought [i]);
            }
        }

        if (MissionClearStats != null)
        {
            for (int i = 0; i < MissionClearStats.Length; i++)
            {
                ObscuredPrefs.SetBool ("MissionClearStats" + i, MissionClearStats [i]);
            }
        }

        ObscuredPrefs.SetBool("PET_Keeper_ItemBought", PET_Keeper_ItemBought);
        ObscuredPrefs.SetInt("PET_PICKER_COUNT", PET_PICKER_COUNT);
        ObscuredPrefs.SetInt("PET_ATTACKER_COUNT", PET_ATTACKER_COUNT);
        ObscuredPrefs.SetInt("PET_SPITER_COUNT", PET_SPITER_COUNT);
        // Flushes every value set above in one write.
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// Wipes the run while keeping the data saved by SaveNoDeleteDatas. The bought arrays are
    /// reallocated at the current list lengths, and only keys up to those lengths are deleted.
    /// </summary>
    public void ResetGameData()
    {
        SpeedItemBought = new ObscuredBool[SpeedItemList.Length];
        PowerItemBought = new ObscuredBool[PowerItemList.Length];
        TickItemBought = new ObscuredBool[TickItemList.Length];
        TimeItemBought = new ObscuredBool[TimeItemList.Length];

        PET_Picker_ItemBought = new ObscuredBool[PET_Picker_ItemList.Length];
        PET_Attacker_ItemBought = new ObscuredBool[PET_Attacker_ItemList.Length];
        PET_Spiter_ItemBought = new ObscuredBool[PET_Spiter_ItemList.Length];
        #region Datas which should be deleted

        // myScore and Gold are reset in memory only when their key was stored.
        if (ObscuredPrefs.HasKey("myScore"))
        {
            ObscuredPrefs.DeleteKey("myScore");
            myScore = 0f;
        }
        if (ObscuredPrefs.HasKey("Gold"))
        {
            ObscuredPrefs.DeleteKey("Gold");
            Gold = defaultGold;
        }

        #endregion

        #region Weapons
        for (int i = 0; i < SpeedItemBought.Length; i++)
        {
            ObscuredPrefs.DeleteKey("SpeedItemBought" + i);
            SpeedItemBought[i] = false;
        }
        for (int i = 0; i < PowerItemBought.Length; i++)
        {
            ObscuredPrefs.DeleteKey("PowerItemBought" + i);
            PowerItemBought[i] = false;
        }
        for (int i = 0; i < TickItemBought.Length; i++)
        {
            ObscuredPrefs.DeleteKey("TickItemBought" + i);
            TickItemBought[i] = false;
        }
        for (int i = 0; i < TimeItemBought.Length; i++)
        {
            ObscuredPrefs.DeleteKey("TimeItemBought" + i);
            TimeItemBought[i] = false;
        }
        #endregion

        #region Pet
        for (int i = 0; i < PET_Picker_ItemBought.Length; i++)
        {
            ObscuredPrefs.DeleteKey("PET_Picker_ItemBought" + i);
            PET_Picker_ItemBought[i] = false;
        }
        for (int i = 0; i < PET_Attacker_ItemBought.Length; i++)
        {
            ObscuredPrefs.DeleteKey("PET_Attacker_ItemBought" + i);
            PET_Attacker_ItemBought[i] = false;
        }
        for (int i = 0; i < PET_Spiter_ItemBought.Length; i++)
        {
            ObscuredPrefs.DeleteKey("PET_Spiter_ItemBought" + i);
            PET_Spiter_ItemBought[i] = false;
        }
        ObscuredPrefs.DeleteKey("PET_Keeper_ItemBought");
        PET_Keeper_ItemBought = false;
        ObscuredPrefs.DeleteKey("PET_PICKER_COUNT");
        PET_PICKER_COUNT = 0;
        ObscuredPrefs.DeleteKey("PET_ATTACKER_COUNT");
        PET_ATTACKER_COUNT = 0;
        ObscuredPrefs.DeleteKey("PET_SPITER_COUNT");
        PET_SPITER_COUNT = 0;

        #endregion

        #region Enemies
        ObscuredPrefs.DeleteKey("ENEMY_HP");
        ObscuredPrefs.DeleteKey("hitCastleCount");
        hitCastleCount = 0;
        #endregion

        #region Player Weapons
        // These stats are not saved under any key here, so zeroing them in memory is the whole
        // reset.
        myWeaponType = WeaponType.DEFAULT;
        mySpeedType = SpeedType.DEFAULT;
        myFoodType = FoodType.DEFAULT;
        myWatchType = WatchType.DEFAULT;
        PLAYER_SPEED = 0;
        PLAYER_POWER = 0;
        PLAYER_TICKPOWER = 0;
        PLAYER_COIN_DELAY = 0;
        PET_PICKER_POWER = 0;
        PET_ATTACKER_POWER = 0;
        PET_SPITER_POWER = 0;
        #endregion
        ObscuredPrefs.DeleteKey("CheckedFirstRecord");
        ObscuredPrefs.DeleteKey("CheckedSecondRecord");
        #region save
        ObscuredPrefs.Save();
        #endregion
    }

    #endregion

    /// <summary>
    /// Unity calls this on quit. An unfinished run is saved. A run ended by OnGameFinish is wiped,
    /// so the next launch starts fresh. Quitting during the tutorial marks the tutorial done
    /// without saving stats.
    /// </summary>
    public void OnApplicationQuit()
    {
        if(!TutorialMode)
        {
            if (!deadPopupIsOn)
            {
                SaveMyStats();
            }
            else if (deadPopupIsOn)
            {
                ResetGameData();
            }
        }
        else
        {
            ObscuredPrefs.SetBool("TutorialMode", false);
            TutorialMode = false;
        }
    }

    /// <summary>
    /// Clears the pet lists, since those pets belong to the finished run. Shows the loading panel,
    /// wipes run data, and clears the finished flag.
    /// </summary>
    public void ReplayGame()
    {
        PickerList.Clear ();
        AttackerList.Clear ();
        SpiterList.Clear ();
        UIManager.Instance.SetLoadingPanel(true, false, false);
        ResetGameData();
        deadPopupIsOn = false;
    }
    /// <summary>
    /// Leaving a paused run also ends tutorial mode for good. It stops the three named coroutines
    /// before wiping the run data.
    /// </summary>
    public void ReplayOnPause()
    {
        if (TutorialMode)
        {
            TutorialMode = false;
            ObscuredPrefs.SetBool("TutorialMode", false);
        }

        PickerList.Clear ();
        AttackerList.Clear ();
        SpiterList.Clear ();
        StopCoroutine("CheckVisibleCoroutine");
        StopCoroutine("UpdateCoroutine");
        StopCoroutine("CheckSunPosition");
        ResetGameData();
    }
    /// <summary>
    /// Stops the per-frame work and forgets tracked pets. Saved data is left untouched.
    /// </summary>
    public void GoHome()
    {
        PickerList.Clear ();
        AttackerList.Clear ();
        SpiterList.Clear ();
        StopCoroutine("CheckVisibleCoroutine");
        StopCoroutine("UpdateCoroutine");
        StopCoroutine("CheckSunPosition");
    }

    public void ReLoadScene()
    {
        StartCoroutine("loadSceneCoroutine");
    }

    /// <summary>
    /// Loads the scene named "Game" asynchronously. It is started by name from ReLoadScene.
    /// </summary>
    IEnumerator loadSceneCoroutine()
    {
        AsyncOperation async = SceneManager.LoadSceneAsync("Game");
        while (!async.isDone)
        {
            yield return null;
        }
    }


    #region Updae WeaponStatsAbout Spited , attacker_pets
    /// <summary>
    /// Index 0 is pickers, 1 attackers and 2 spiters, the same mapping SpawnPet uses. Any other
    /// index does nothing.
    /// </summary>
    public void ResetPetList(int index)
    {
        switch (index)
        {
            case 0:
                for (int i = 0; i < PickerList.Count; i++)
                {
                    PickerList[i].ResetPetStats();
                }
                break;
            case 1:
                for (int i = 0; i < AttackerList.Count; i++)
                {
                    AttackerList[i].ResetPetStats();
                }
                break;
            case 2:
                for (int i = 0; i < SpiterList.Count; i++)
                {
                    SpiterList[i].ResetPetStats();
                }
                break;
        }
    }
    #endregion
    /// <summary>
    /// Viewport coordinates run from 0 to 1 across the screen, and z &gt; 0 means the point is in
    /// front of the camera. The bounds are strict, so a target exactly on an edge counts as hidden.
    /// </summary>
    private bool CheckVisible(Transform target)
    {
        if (mainCam == null)
            return false;
        Vector3 screenPoint = mainCam.WorldToViewportPoint(target.position);
        bool onScreen = screenPoint.z > 0 && screenPoint.x > 0 && screenPoint.x < 1 && screenPoint.y > 0 && screenPoint.y < 1;
        return onScreen;
    }




    /// <summary>
    /// Each scroll column's myIndex is a hat index; only hats 1 to 7 can be earned here, by
    /// finishing the run within the given number of days. Hat h's clear flag is mission row h - 1,
    /// as MissionListManager shows it.
    /// </summary>
    public void CheckMyMission()
    {
        bool checkIsCleared = false;
        // Visits as many scroll columns as there are mission slots, so scrollColumns must hold at
        // least that many.
        for (int i = 0; i < MissionClearStats.Length; i++)
        {
            int myIndex = ScrollManager.scrollColumns[i].myIndex;
            // A hat is tested only if its mission is not yet cleared, so each hat is awarded at
            // most once.
            if (myIndex != 0 && myIndex != 12 && myIndex <= 7 && !MissionClearStats[myIndex - 1])
            {
                bool clearMyMission = returnMission(myIndex);
                if (clearMyMission)
                {
                    checkIsCleared = true;
                    int missionIndex = myIndex - 1;
                    MissionClearStats[missionIndex] = true;
                    // Both flags are written to prefs directly. A single Save after the loop
                    // flushes them.
                    ObscuredPrefs.SetBool("MissionClearStats" + missionIndex, true);
                    CharacterHatBought[myIndex] = true;
                    ObscuredPrefs.SetBool ("CharacterHatBought" + myIndex, true);
                    UIManager.SetOnNewImage = true;
                }
            }
        }
        ObscuredPrefs.Save();
        if (checkIsCleared)
        {
            SoundManager.Instance.OnClearMission();
        }
    }
    /// <summary>
    /// Mission n is met when the current day number is no later than Enums.DAYSHOPCHECK_LEVEL_n.
    /// Any index outside 1 to 7 returns false.
    /// </summary>
    private bool returnMission (int index)
    {
        bool returnResult = false;
        switch (index)
        {
            case 1:
                if (playTimeDayCount <= Enums.DAYSHOPCHECK_LEVEL_1)
                {
                    returnResult = true;
                }
                break;
            case 2:
                if (playTimeDayCount <= Enums.DAYSHOPCHECK_LEVEL_2)
                {
                    returnResult = true;
                }
                break;
            case 3:
                if (playTimeDayCount <= Enums.DAYSHOPCHECK_LEVEL_3)
                {
                    returnResult = true;
                }
                break;
            case 4:
                if (playTimeDayCount <= Enums.DAYSHOPCHECK_LEVEL_4)
                {
                    returnResult = true;
                }
                break;
            case 5:
                if (playTimeDayCount <= Enums.DAYSHOPCHECK_LEVEL_5)
                {
                    returnResult = true;
                }
                break;
            case 6:
                if (playTimeDayCount <= Enums.DAYSHOPCHECK_LEVEL_6)
                {
                    returnResult = true;
                }
                break;
            case 7:
                if (playTimeDayCount <= Enums.DAYSHOPCHECK_LEVEL_7)
                {
                    returnResult = true;
                }
                break;
        }
        return returnResult;
    }
    public void CheckBestRecords(int index)
    {
        switch (index)
        {
            case 0:
                break;
            case 1:
                break;
        }
    }

    /// <summary>
    /// Converts 0–255 channel values to Unity's 0–1 floats. Example: (255, 128, 0, 255) becomes
    /// roughly (1, 0.502, 0, 1).
    /// </summary>
    public static Color getColorBaseFloat(int r, int g, int b, int a)
    {
        return new Color (r / 255f, g / 255f, b / 255f, a / 255f);

    }
    public void AddCastleHitCount()
    {
        hitCastleCount += 1;
    }
    /// <summary>
    /// Only when ads are not removed: loads an interstitial, then starts it.
    /// </summary>
    private void CountADMob ()
    {
        if (!NoADS) {
            UM_AdManager.LoadInterstitialAd ();
            UM_AdManager.StartInterstitialAd ();
        }
    }
    /// <summary>
    /// Filled by SpawnGold during tutorial step 2.
    /// </summary>
    List<Items> eatMeCoins = new List<Items> ();
    /// <summary>
    /// Skips coins whose object reads as null under Unity's destroyed-object check, then empties
    /// the list so each batch is handled once.
    /// </summary>
    public void SetOffEatMe()
    {
        for (int i = 0; i < eatMeCoins.Count; i++) {
            if (eatMeCoins [i].gameObject != null) {
                eatMeCoins [i].SetOffEatMe ();
            }
        }
        eatMeCoins.Clear ();
    }
    /// <summary>
    /// Sorts ascending, then removes from the end, which drops the largest values. Example with a
    /// cap of 3: [50, 40, 60, 45] becomes [40, 45, 50, 60], and 60 is removed.
    /// </summary>
    public void SortingMyBestRecord()
    {
        myBestScoreList.Sort (CompareScores);
        if (myBestScoreList.Count > Enums.maxBestScorelistCount)
        {
            for (int i = myBestScoreList.Count - 1; i >= Enums.maxBestScorelistCount; i--)
            {
                myBestScoreList.RemoveAt (i);
            }
        }
    }
    #region set title
    public void SetTitleDoRongNyong()
    {
        // Reads the saved hat index from prefs, not the in-memory CurrentHatIndex.
        int hatIndex = ObscuredPrefs.HasKey ("CurrentHatIndex") ? ObscuredPrefs.GetInt ("CurrentHatIndex") : 0;
        bool isGoldenHat = hatIndex == Enums.GOLD_LIZARDINDEX;
        Title_GoldDorongNyong.gameObject.SetActive (isGoldenHat);
        Title_DorongNyong.gameObject.SetActive (!isGoldenHat);
        if (isGoldenHat) {
            // Snaps to the left limit, then yoyos between the limits forever, taking 5 s for each
            // direction.
            Title_GoldDorongNyong.DOAnchorPosX (minLeft, 0);
            Title_GoldDorongNyong.DOAnchorPosX (maxRight, 5f).SetLoops (-1, LoopType.Yoyo).SetEase (Ease.Linear);
        } else {
            // Shows only the hat whose position in the list matches the saved index. All others
            // are hidden.
            for (int i = 0; i < Title_DorongNyongHatList.Length; i++) {
                if (i == hatIndex) {
                    Title_DorongNyongHatList [i].gameObject.SetActive (true);
                } else {
                    Title_DorongNyongHatList [i].gameObject.SetActive (false);
                }
            }
            Title_DorongNyong.DOAnchorPosX (minLeft, 0);
            Title_DorongNyong.DOAnchorPosX (maxRight, 5f).SetLoops (-1, LoopType.Yoyo).SetEase (Ease.Linear);
        }
    }
    #endregion
    /// <summary>
    /// Plain ascending comparison for List.Sort. Equal scores keep no guaranteed order.
    /// </summary>
    int CompareScores(float c1, float c2) 
    {
        if (c1 < c2) return -1;
        else if (c1 > c2) return 1;
        else return 0;
    }

    /// <summary>
    /// Values of the BESTRECORDONE and BESTRECORDTWO keys read at game start. OnGameFinish writes
    /// them back when this run sets a new best.
    /// </summary>
    public float beforeRecordOne = 0f;
    public float beforeRecordTwo = 0f;
}
