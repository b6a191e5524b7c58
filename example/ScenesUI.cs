// Builds the Game scene's UI as the scene file would hold it: HUD, tutorial hints, title with the hat carousel and missions, shop, loading panel.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    internal static partial class Scenes
    {
        /// <summary>
        /// Builds the UI in a fixed order: canvas, then the UIManager component, then HUD, title,
        /// shop and loading panel. The UIManager must exist before BuildShop runs, because
        /// BuildShop reads its hiddenPosition, which is (0, -3000) from the field's initializer.
        /// </summary>
        static void BuildUI(GameManager gm, SoundManager sound, Transform hero, PlayerController controller)
        {
            // Ui always puts a RectTransform first, so the canvas gets RectTransform followed by
            // CanvasScaler; every panel below hangs from this transform.
            Transform canvas = Ui("Canvas", null, 0, 0, typeof(CanvasScaler)).transform;
            // The canvas scaler's scale on a 1080-pixel-high screen for a 1800-unit-high layout.
            canvas.localScale = new Vector3(0.6f, 0.6f, 1f);
            // Every HUD, panel and shop-page field below is written into this one component, and
            // BuildTitle and BuildShop receive it as a parameter.
            var ui = Ui("UIManager", canvas, 0, 0, typeof(UIManager)).GetComponent<UIManager>();

            // HUD
            Transform hud = Ui("HUD", canvas, 0, 0).transform;
            // The HUD's top row sits at y 480: gold at the left (-800), time in the middle (0),
            // day to the right (700), watch at 800.
            ui.goldText = Label("GoldText", hud, -800, 480, "0");
            // "00:00" is what UIManager.IngameTimeFormatSeconds writes for a score of 0, since 0 /
            // 60 and 0 % 60 both format as "00"; likewise "0" above matches SetGoldText with no
            // gold.
            ui.timeText = Label("TimeText", hud, 0, 480, "00:00");
            ui.DayText = Label("DayText", hud, 700, 480, "DAY 1");
            // The progress fill and both watch faces share the point (800, 480). A fillAmount of 0
            // starts the fill empty.
            ui.WatchProgress = Picture("WatchProgress", hud, 800, 480);
            ui.WatchProgress.fillAmount = 0;
            ui.dayWatch = Picture("DayWatch", hud, 800, 480).gameObject;
            ui.nightWatch = Picture("NightWatch", hud, 800, 480).gameObject;
            // Only the day face stays active, which is the state UIManager.SetWatch(false)
            // produces.
            ui.nightWatch.SetActive(false);
            ui.castleGage = Picture("CastleGage", hud, 0, 400);
            // The shop button opens the shop through UIManager.OnShopButton. It starts inactive
            // until UIManager.SetShopButton(true) is called.
            ui.shopButton = Picture("ShopButton", hud, -700, -350).gameObject;
            Listen(ui.shopButton, ui.OnShopButton, sound.UI_ButtonClicked);
            ui.shopButton.SetActive(false);
            // Hidden deactivates the object and returns it, so the call can be chained.
            // GameManager keeps only the transforms of these two edge icons, at x -880 and x 880.
            gm.ExclamationIcon = Hidden(Picture("ExclamationIcon", hud, -880, 0).gameObject).transform;
            gm.CastleExclamationIcon = Hidden(Picture("CastleExclamationIcon", hud, 880, 0).gameObject).transform;
            // UIManager.SetTutorialAnimation(n) activates only tutorialHints[n], so valid hint
            // numbers are 0 to 7. The shop buttons use 4 and 6.
            ui.tutorialHints = new GameObject[8];
            for (int i = 0; i < ui.tutorialHints.Length; i++)
            {
                // Picture takes its sprite from the object's name, so each hint's art is looked up
                // as "TutorialHint 0" through "TutorialHint 7". All eight sit at (0, 200).
                ui.tutorialHints[i] = Hidden(Picture("TutorialHint " + i, hud, 0, 200).gameObject);
            }
            GameObject notification = Label("NotificationText", hud, 0, 0, "").gameObject;
            // The notification label does not stay at a fixed HUD spot. It gets a
            // HoldUIPositionToPlayer anchored on the hero with an offsetY of 3.
            var hold = notification.AddComponent<HoldUIPositionToPlayer>();
            hold.anchorPosition = hero;
            hold.offsetY = 3;
            // The PlayerController holds the label, inactive from the start.
            controller.NotificationText = Hidden(notification);
            BuildRecordBox(hud);
            // The three end-of-run buttons sit in a row at y -450, at x -200, 0 and 200.
            Listen(Picture("ReplayButton", hud, -200, -450).gameObject, gm.ReplayGame, sound.UI_ButtonClicked);
            // Each leaves the run as its name says, then reloads the Game scene as ReplayGame does.
            UnityEngine.Events.UnityAction reload = () => ui.SetLoadingPanel(true, false, false);
            Listen(Picture("PauseReplayButton", hud, 0, -450).gameObject, gm.ReplayOnPause, reload, sound.UI_ButtonClicked);
            // Unlike the pause replay button, Home also runs gm.OnApplicationQuit, between GoHome
            // and the reload. Calling reload runs UIManager.SetLoadingPanel(true, ...), which
            // shows the loading panel and calls GameManager.ReLoadScene.
            Listen(Picture("HomeButton", hud, 200, -450).gameObject, gm.GoHome, gm.OnApplicationQuit, reload, sound.UI_ButtonClicked);

            // The returned panel is the one UIManager.OnStartButton deactivates when the run
            // starts.
            ui.titlePanel = BuildTitle(gm, ui, sound, canvas);
            BuildShop(gm, ui, sound, canvas);
            // The loading panel is created last, covers the canvas centre, and starts inactive.
            ui.loadingPanel = Hidden(Picture("LoadingPanel", canvas, 0, 0).gameObject);
            // Same value as UIManager's field initializer, so the built scene and a freshly added
            // component agree.
            ui.defaultWorldRecord = 373.8f;
        }

        static void BuildRecordBox(Transform hud)
        {
            // The box's x of 2 equals the OffPositionX set below, so it starts at its off
            // position. OnPositionX (-250) is where it moves to when shown.
            GameObject box = Ui("RecordBox", hud, 2, 300, typeof(Image), typeof(RecordBox));
            var record = box.GetComponent<RecordBox>();
            // The box has two rows: own best at y 30 and world record at y -30. Each row's
            // comparison label sits beside it at x 150.
            record.MyBestRecordText = Label("MyBestRecordText", box.transform, 0, 30, "");
            record.WorldRecordText = Label("WorldRecordText", box.transform, 0, -30, "");
            record.CompareBestText = Label("CompareBestText", box.transform, 150, 30, "");
            record.CompareWorldText = Label("CompareWorldText", box.transform, 150, -30, "");
            record.onSpeed = 0.5f;
            record.offSpeed = 0.5f;
            record.offDelay = 2f;
            // UppertoColor is red and LowertoColor is a light blue (0, 0.6, 1).
            record.UppertoColor = Color.red;
            record.LowertoColor = new Color(0, 0.6f, 1, 1);
            record.OnPositionX = -250f;
            record.OffPositionX = 2f;
        }

        /// <summary>The title: the lizard with its hats, the hat carousel (hat 0, hat 11, hat 1 … hat 10,
        /// 96 apart), the mission rows, the start button, sound toggles and title coins.</summary>
        static GameObject BuildTitle(GameManager gm, UIManager ui, SoundManager sound, Transform canvas)
        {
            GameObject title = Ui("TitlePanel", canvas, 0, 0);
            // The plain and gold lizards share the same spot (-95, 250). The hats below are
            // children of the plain one only.
            gm.Title_DorongNyong = Ui("Title_DorongNyong", title.transform, -95, 250, typeof(Image)).GetComponent<RectTransform>();
            gm.Title_GoldDorongNyong = Ui("Title_GoldDorongNyong", title.transform, -95, 250, typeof(Image)).GetComponent<RectTransform>();
            gm.Title_DorongNyongHatList = new RectTransform[12];
            for (int i = 0; i < 12; i++)
            {
                // Hat i goes to index i, the same numbering that ScrollColumns.myIndex uses, so
                // LizardHatList[myIndex] is that column's hat.
                gm.Title_DorongNyongHatList[i] = Picture("Title Hat " + i, gm.Title_DorongNyong, 0, 60).GetComponent<RectTransform>();
            }

            GameObject carousel = Ui("HatCarousel", title.transform, 0, 0, typeof(ScrollColumnsManager));
            var scroll = carousel.GetComponent<ScrollColumnsManager>();
            gm.ScrollManager = scroll;
            scroll.CenterPosition = Ui("CenterPosition", carousel.transform, 0, 0).GetComponent<RectTransform>();
            // The grid is shifted by -96 and column k is placed at 96 * (k + 1) inside it, so
            // column k ends up at 96 * k from the carousel's centre. For example, column 0 is at 0
            // and column 1 at 96.
            scroll.ColumnGrid = Ui("ColumnGrid", carousel.transform, -96, 0).GetComponent<RectTransform>();
            scroll.scrollColumns = new ScrollColumns[12];
            for (int k = 0; k < 12; k++)
            {
                // This maps carousel slots to hat numbers. For example, k = 0 gives hat 0, k = 1
                // gives hat 11, k = 2 gives hat 1, and k = 11 gives hat 10.
                int hat = k == 0 ? 0 : k == 1 ? 11 : k - 1;
                // Objects are named by hat number, not by slot, so "Hat 11" is the grid's second
                // child.
                GameObject column = Ui("Hat " + hat, scroll.ColumnGrid, 96 * (k + 1), 0, typeof(Image), typeof(ScrollColumns));
                Picture("CheckImage", column.transform, 0, 0);
                var columns = column.GetComponent<ScrollColumns>();
                columns.myIndex = hat;
                // Only hats 8, 9 and 10 are purchase items, with purchaseIndex 0, 1 and 2 matching
                // PurchaseButtons[0..2]. For example, slot k = 9 is hat 8 with index 0. Every
                // other hat gets 0 with isPurchaseItem false.
                columns.isPurchaseItem = hat >= 8 && hat <= 10;
                columns.purchaseIndex = hat >= 8 && hat <= 10 ? hat - 8 : 0;
                scroll.scrollColumns[k] = columns;
            }
            // The carousel and GameManager share one hat array, not copies.
            scroll.LizardHatList = gm.Title_DorongNyongHatList;
            scroll.LeftArrow = Picture("LeftArrow", carousel.transform, -300, 0).transform;
            scroll.RightArrow = Picture("RightArrow", carousel.transform, 300, 0).transform;
            scroll.PurchaseButtons = new Transform[3];
            for (int i = 0; i < 3; i++)
            {
                // The three purchase buttons and the start button all sit at (0, -150). The
                // purchase buttons start inactive and are named "Hat Purchase 1" to "Hat Purchase
                // 3".
                scroll.PurchaseButtons[i] = Hidden(Picture("Hat Purchase " + (i + 1), carousel.transform, 0, -150).gameObject).transform;
                // Only the click sound is wired here.
                Listen(scroll.PurchaseButtons[i].gameObject, sound.UI_ButtonClicked);
            }
            // The scene gives the start button the hat choice, then the start of the run.
            GameObject start = Picture("StartButton", carousel.transform, 0, -150).gameObject;
            scroll.startButton = start.transform;
            Listen(start, scroll.SaveCharacterIndex, ui.OnStartButton, sound.UI_ButtonClicked);

            GameObject missions = Ui("MissionList", title.transform, 0, -300, typeof(MissionListManager));
            var list = missions.GetComponent<MissionListManager>();
            // This link lets the carousel reach the mission list.
            scroll.missionManager = list;
            list.Contants = Ui("MissionContents", missions.transform, 0, 87).GetComponent<RectTransform>();
            // CheckImages index 0 holds the cleared art and index 1 the open art.
            list.CheckImages = new[] { Art("Mission Cleared"), Art("Mission Open") };
            list.isCurrentColor = Color.yellow;
            list.isNotCurrentColor = Color.white;
            list.MissionColumnList = new MissionColumn[11];
            for (int i = 0; i < 11; i++)
            {
                // Rows step 25 down from the contents' y of 87: row 0 is at 0 and row 10 at -250.
                // Each row's myIndex is its row number.
                GameObject row = Ui("Mission Row " + i, list.Contants, 0, -25 * i, typeof(Image), typeof(MissionColumn));
                Picture("CheckImage", row.transform, -200, 0);
                Label("MissionInfoText", row.transform, 0, 0, "");
                list.MissionColumnList[i] = row.GetComponent<MissionColumn>();
                list.MissionColumnList[i].myIndex = i;
            }

            // The sound toggles sit at the bottom right, BGM at x 800 and SFX at x 700.
            Listen(Picture("BGMButton", title.transform, 800, -450).gameObject, sound.SetBGMMute, sound.UI_ButtonClicked);
            Listen(Picture("SFXButton", title.transform, 700, -450).gameObject, sound.SetSFXMute, sound.UI_ButtonClicked);
            for (int i = 0; i < 2; i++)
            {
                // Two coins are placed at x -120 and 120 (-120 + 240 * i), each with a Rigidbody2D
                // and TitleCoins. No field keeps a reference to them.
                Ui("TitleCoin " + (i + 1), title.transform, -120 + 240 * i, -400, typeof(Image), typeof(Rigidbody2D), typeof(TitleCoins));
            }
            return title;
        }

        /// <summary>The shop: upgrade columns, pet columns (each list in GameManager), the page and close
        /// buttons, the in-app columns. It is moved off screen when closed.</summary>
        static void BuildShop(GameManager gm, UIManager ui, SoundManager sound, Transform canvas)
        {
            ui.shopPanel = Ui("ShopPanel", canvas, 0, 0, typeof(Image)).GetComponent<RectTransform>();
            // The shop starts closed. UIManager.IsShown treats a panel as open only when its
            // anchoredPosition is exactly zero.
            ui.shopPanel.anchoredPosition = ui.hiddenPosition;
            ui.upgradePage = Ui("UpgradePage", ui.shopPanel, 0, 0).GetComponent<RectTransform>();
            ui.petPage = Ui("PetPage", ui.shopPanel, 0, 0).GetComponent<RectTransform>();
            // Upgrade page at zero and pet page hidden is the same state UIManager.OnShopButton
            // sets on opening.
            ui.petPage.anchoredPosition = ui.hiddenPosition;

            // The upgrade rows are 140 apart (y 200, 60, -80, -220), each with three levels. For
            // example, "Speed 2" costs 500 with an offset of 20.
            gm.PowerItemList = Columns("Power", ui.upgradePage, 200, shopItemType.POWER, new[] { 200, 600, 1500 }, new[] { 1, 2, 4 });
            gm.SpeedItemList = Columns("Speed", ui.upgradePage, 60, shopItemType.SPEED, new[] { 150, 500, 1200 }, new[] { 10, 20, 40 });
            gm.TickItemList = Columns("Tick", ui.upgradePage, -80, shopItemType.TICK, new[] { 300, 800, 2000 }, new[] { 1, 2, 3 });
            gm.TimeItemList = Columns("Time", ui.upgradePage, -220, shopItemType.TIME, new[] { 400, 900, 1800 }, new[] { 1, 2, 3 });
            // The first Power column and, below, the Picker buy column are the tutorial's items.
            gm.PowerItemList[0].isTutorialItem = true;
            // Pet rows reuse the upgrade rows' y values. Each buy column costs 700, and its two
            // level columns cost levelCost and three times that. For example, Picker levels cost
            // 500 and 1500.
            gm.PET_Picker_ItemList = PetColumns("Picker", ui.petPage, 200, shopItemType.PET_PICKER_BUY, 500, 2);
            gm.PET_Attacker_ItemList = PetColumns("Attacker", ui.petPage, 60, shopItemType.PET_ATTACKER_BUY, 600, 1);
            gm.PET_Spiter_ItemList = PetColumns("Spiter", ui.petPage, -80, shopItemType.PET_SPITER_BUY, 700, 1);
            gm.PET_Picker_ItemList[0].isTutorialItem = true;
            // The Keeper has a single buy column rather than an array, hence the new[] wrapper for
            // Concat.
            gm.PET_Keeper_ItemList = Column("Keeper Buy", ui.petPage, -300, -220, shopItemType.PET_KEEPER_BUY, 3000, 0);
            // This produces 22 items in this order: 12 upgrades (power, speed, tick, time), 9 pet
            // columns (picker, attacker, spiter), and the Keeper last at index 21.
            gm.allItemList = Concat(gm.PowerItemList, gm.SpeedItemList, gm.TickItemList, gm.TimeItemList,
                gm.PET_Picker_ItemList, gm.PET_Attacker_ItemList, gm.PET_Spiter_ItemList, new[] { gm.PET_Keeper_ItemList });

            // The pet-page button is a child of the upgrade page, so it moves off screen together
            // with that page.
            Listen(Picture("PetPageButton", ui.upgradePage, 700, -400).gameObject, ui.OnPetPageButton, sound.UI_ButtonClicked);
            Listen(Picture("ShopCloseButton", ui.shopPanel, 850, 450).gameObject, ui.OnShopCloseButton, sound.UI_ButtonClicked);

            Transform inapp = Ui("InappPanel", ui.shopPanel, 600, 0).transform;
            for (int i = 0; i < 4; i++)
            {
                // The four in-app columns sit at y 150, 50, -50 and -150. myDefaultY repeats that
                // same value, so each column starts at its default y.
                GameObject columnObject = Ui("Inapp " + i, inapp, 0, 150 - 100 * i, typeof(InappPanelColumns));
                var column = columnObject.GetComponent<InappPanelColumns>();
                column.index = i;
                column.UNLOCKText = Label("UnlockText", columnObject.transform, -100, 0, "UNLOCK");
                column.InfoText = Label("InfoText", columnObject.transform, 0, 0, "");
                column.GotItTEXT = Label("GotItText", columnObject.transform, 100, 0, "");
                column.button = Picture("Inapp Button " + i, columnObject.transform, 150, 0);
                // Only the click sound is wired to the in-app button here.
                Listen(column.button.gameObject, sound.UI_ButtonClicked);
                column.myDefaultY = 150 - 100 * i;
                column.myOutY = -1000;
            }
        }

        /// <summary>Three upgrade columns of one kind, "Kind 1" … "Kind 3".</summary>
        static ShopColumn[] Columns(string kind, Transform page, float y, shopItemType type, int[] costs, int[] offsets)
        {
            // The column count comes from costs, so offsets must have at least that many entries,
            // or offsets[i] throws IndexOutOfRangeException.
            var list = new ShopColumn[costs.Length];
            for (int i = 0; i < list.Length; i++)
            {
                // Columns are placed at x -300, -50 and 200 (-300 + 250 * i) and named from 1, as
                // in "Power 1".
                list[i] = Column(kind + " " + (i + 1), page, -300 + 250 * i, y, type, costs[i], offsets[i]);
            }
            return list;
        }

        /// <summary>A pet's buy column, then its two level columns ("Kind Level 1", "Kind Level 2").</summary>
        static ShopColumn[] PetColumns(string kind, Transform page, float y, shopItemType buy, int levelCost, int levelOffset)
        {
            // buy + 1 is the enum member that follows the buy type, and both level columns use it.
            return new[]
            {
                Column(kind + " Buy", page, -300, y, buy, 700, 0),
                Column(kind + " Level 1", page, -50, y, buy + 1, levelCost, levelOffset),
                Column(kind + " Level 2", page, 200, y, buy + 1, levelCost * 3, levelOffset),
            };
        }

        /// <summary>A shop column: its Image and Button, "Cost Text" with "Coin Image", a lock, and for a
        /// pet purchase the "ImageBody" icon. ShopColumn adds its own click listener (PurchaseIt).</summary>
        static ShopColumn Column(string name, Transform page, float x, float y, shopItemType type, int cost, int offset)
        {
            GameObject go = Ui(name, page, x, y, typeof(Image), typeof(Button));
            // Only the four pet buy types get the "ImageBody" icon. Pet level columns and upgrades
            // do not.
            if (type == shopItemType.PET_PICKER_BUY || type == shopItemType.PET_ATTACKER_BUY || type == shopItemType.PET_SPITER_BUY || type == shopItemType.PET_KEEPER_BUY)
            {
                Picture("ImageBody", go.transform, 0, 20);
            }
            Text costText = Label("Cost Text", go.transform, 0, -40, cost.ToString());
            // The coin is a child of the cost label, 40 units to its left, so it moves with the
            // text.
            Picture("Coin Image", costText.transform, -40, 0);
            var column = go.AddComponent<ShopColumn>();
            column.LockImage = Picture("Lock Image", go.transform, 0, 0);
            // The lock is disabled on its Image component while its GameObject stays active,
            // unlike the objects Hidden deactivates.
            column.LockImage.enabled = false;
            column.myItemType = type;
            column.Cost = cost;
            column.addOffset = offset;
            // Every column, pet buy columns included, starts at ColumnLevel.UPGRADE.
            column.myColumnLevel = ColumnLevel.UPGRADE;
            return column;
        }

        /// <summary>
        /// Concat flattens the lists in argument order. A null inner array makes AddRange throw
        /// ArgumentNullException.
        /// </summary>
        static ShopColumn[] Concat(params ShopColumn[][] lists)
        {
            var all = new System.Collections.Generic.List<ShopColumn>();
            foreach (ShopColumn[] list in lists)
            {
                all.AddRange(list);
            }
            return all.ToArray();
        }

        internal static GameObject Ui(string name, Transform parent, float x, float y, params Type[] components)
        {
            // For example, Ui(name, p, x, y, typeof(Image)) passes [RectTransform, Image] to Obj.
            // With no extra types, only [RectTransform] is passed.
            var types = new Type[components.Length + 1];
            types[0] = typeof(RectTransform);
            components.CopyTo(types, 1);
            return Obj(name, parent, x, y, types);
        }

        static Image Picture(string name, Transform parent, float x, float y)
        {
            var image = Ui(name, parent, x, y, typeof(Image)).GetComponent<Image>();
            // The sprite is looked up by the object's own name, so renaming a Picture object also
            // changes which art it gets.
            image.sprite = Art(name);
            return image;
        }

        static Text Label(string name, Transform parent, float x, float y, string text)
        {
            // Only the text is set here. Font and size are left at whatever the new Text component
            // has.
            var label = Ui(name, parent, x, y, typeof(Text)).GetComponent<Text>();
            label.text = text;
            return label;
        }

        static GameObject Hidden(GameObject go)
        {
            // Hidden returns the same object so it can wrap a creation call inline.
            go.SetActive(false);
            return go;
        }
    }
}
