// The game's UI manager: the HUD (gold, run time, day, watch, castle gauge), tutorial hints, title, shop and loading panels.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows what the other scripts report, and joins the title to the run: the Game scene's start loads
/// the saved data and sets up the title; the start button starts the run.
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager Instance;

    /// <summary>Set when a mission has won a new hat.</summary>
    public static bool SetOnNewImage;

    [Header("HUD")]
    public Text goldText;
    public Text timeText;
    public Text DayText;
    public Image WatchProgress;
    public GameObject dayWatch, nightWatch;
    public Image castleGage;
    public GameObject shopButton;

    [Header("Tutorial")]
    public GameObject[] tutorialHints;

    [Header("Panels")]
    public GameObject titlePanel;
    public GameObject loadingPanel;
    /// <summary>The shop and its two pages stay active (their columns keep polling) and are moved
    /// on and off screen.</summary>
    public RectTransform shopPanel, upgradePage, petPage;
    public Vector2 hiddenPosition = new Vector2(0f, -3000f);

    /// <summary>GameManager.OnGameFinish's fallback when no world record is stored.</summary>
    public float defaultWorldRecord = 373.8f;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// GameManager's Awake and OnEnable have run by now: load the saved data, then set up the title.
    /// The scene starts on its title with no run going, also when it is reloaded during a run.
    /// </summary>
    void Start()
    {
        GameManager.GameStarted = false;
        GameManager.Instance.LoadMyData();
        GameManager.Instance.SetTitleDoRongNyong();
        SetGoldText();
        IngameTimeFormatSeconds();
    }

    void Update()
    {
        if (GameManager.GameStarted)
        {
            IngameTimeFormatSeconds();
        }
    }

    /// <summary>The start button: hides the title and starts the run.</summary>
    public void OnStartButton()
    {
        titlePanel.SetActive(false);
        GameManager.GameStarted = true;
        GameManager.OnStartGame.Invoke();
    }

    /// <summary>The shop button: opens the shop on its upgrade columns (tutorial step 3 to 4).</summary>
    public void OnShopButton()
    {
        shopPanel.anchoredPosition = Vector2.zero;
        upgradePage.anchoredPosition = Vector2.zero;
        petPage.anchoredPosition = hiddenPosition;
        GameManager.Instance.CheckShoplItemCanBuy();
        if (GameManager.TutorialMode && GameManager.tutorialSteps == TutotialSteps.STEP_3)
        {
            GameManager.tutorialSteps = TutotialSteps.STEP_4;
            SetTutorialAnimation(4);
        }
    }

    /// <summary>Turns from the upgrade columns to the pet columns (tutorial step 5 to 6).</summary>
    public void OnPetPageButton()
    {
        upgradePage.anchoredPosition = hiddenPosition;
        petPage.anchoredPosition = Vector2.zero;
        if (GameManager.TutorialMode && GameManager.tutorialSteps == TutotialSteps.STEP_5)
        {
            GameManager.tutorialSteps = TutotialSteps.STEP_6;
            SetTutorialAnimation(6);
        }
    }

    /// <summary>Closes the shop.</summary>
    public void OnShopCloseButton()
    {
        shopPanel.anchoredPosition = hiddenPosition;
    }

    internal bool IsShown(RectTransform panel)
    {
        return panel.anchoredPosition == Vector2.zero;
    }

    public void SetGoldText()
    {
        goldText.text = ((int)GameManager.Gold).ToString();
    }

    /// <summary>Fills the gauge by the current castle's HP against its MAX_HP. The flag is unused
    /// (the callers pass false).</summary>
    public void SetCastleGageProcess(bool flag)
    {
        _Castle castle = GameManager.Instance.currentEnemyCastle;
        if (castle != null)
        {
            castleGage.fillAmount = Mathf.Max(0f, castle.Current_HP) / castle.MAX_HP;
        }
    }

    /// <summary>Shows tutorial hint n and hides the others.</summary>
    public void SetTutorialAnimation(int n)
    {
        for (int i = 0; i < tutorialHints.Length; i++)
        {
            tutorialHints[i].SetActive(i == n);
        }
    }

    public void SetShopButton(bool on)
    {
        shopButton.SetActive(on);
    }

    /// <summary>true shows the night watch, false the day one.</summary>
    public void SetWatch(bool night)
    {
        nightWatch.SetActive(night);
        dayWatch.SetActive(!night);
    }

    /// <summary>Shows the run's time (GameManager.myScore) as minutes and seconds; Update keeps it
    /// current while the run goes on.</summary>
    public void IngameTimeFormatSeconds()
    {
        int seconds = (int)GameManager.myScore;
        timeText.text = string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
    }

    /// <summary>Shows or hides the loading panel; showing it reloads the Game scene. The other two
    /// flags are unused (ReplayGame passes false).</summary>
    public void SetLoadingPanel(bool on, bool flagB, bool flagC)
    {
        loadingPanel.SetActive(on);
        if (on)
        {
            GameManager.Instance.ReLoadScene();
        }
    }
}
