/*
 * Drives one shop button. It finds its icon, cost text and coin icon, hooks its click to
 * PurchaseIt once, and polls gold into canBuy. Init decides whether the column is unlocked,
 * restores a saved upgrade or computes the next pet price, then CheckCanBuy sets the button and
 * colors. A purchase spends GameManager.Gold, applies the effect through SetBoughtCallback and
 * AddOffSet, records it in GameManager's static arrays and counts through SetIsBought, and asks
 * the manager to recheck the shop. Tier upgrades are bought once and grey out lower tiers, while
 * picker, attacker and spiter pets can be bought again at rising prices.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ShopColumn : MonoBehaviour
{
    public shopItemType myItemType;

    public int Cost;
    public int addOffset;
    public int index;

    public bool isBought;
    public bool canBuy;
    Button myButton;

    Text costText;
    Image iconImage;
    Image coinIconImage;

    GameManager gameMng;

    /// <summary>
    /// Base price for pet purchases; SetCost multiplies it by the number of the pet being bought.
    /// </summary>
    private int defaultCost = 700;

    private float colorDurationTime = 1f;

    /// <summary>
    /// Latches once a non-consumable effect has been applied, so AddOffSet runs once per enable.
    /// </summary>
    bool isAdded = false;

    /// <summary>
    /// Keeps the click listener and polling coroutine from being added again, since OnEnable runs
    /// on every reactivation.
    /// </summary>
    bool AddedToButton = false;

    public Image LockImage;

    public bool ConsumableItem;

    public bool CanUseThisColumn;

    public ColumnLevel myColumnLevel;

    public bool isTutorialItem;

    void OnEnable()
    {
        // Cleared on each enable so that Init can apply a bought item's effect again.
        isAdded = false;

        if (iconImage == null)
        {
            bool isPetIcon = (myItemType == shopItemType.PET_PICKER_BUY)
                || (myItemType == shopItemType.PET_ATTACKER_BUY)
                || (myItemType == shopItemType.PET_SPITER_BUY)
                || myItemType == shopItemType.PET_KEEPER_BUY;

            //펫 아이콘은 버튼하위의 ImageBody임
            if (isPetIcon)
            {
                iconImage = transform.FindChild("ImageBody").GetComponent<Image>();
            }

            else
            {
                //그외 특성물은 자신임
                iconImage = GetComponent<Image>();
            }
        }


        if (myButton == null)
        {
            myButton = GetComponent<Button>();
        }


        if (costText == null)
        {
            costText = transform.FindChild("Cost Text").GetComponent<Text>();
        }


        if (coinIconImage == null)
        {
            // The coin icon is looked up under the cost text, so costText must be found first.
            coinIconImage = costText.transform.FindChild("Coin Image").GetComponent<Image>();
        }


        if (gameMng == null)
        {
            gameMng = GameObject.Find("GameManager").GetComponent<GameManager>();
        }


        // PET_KEEPER_BUY is left out of this list, so it is bought once like an upgrade.
        ConsumableItem = myItemType == shopItemType.PET_PICKER_BUY ||myItemType == shopItemType.PET_SPITER_BUY || myItemType == shopItemType.PET_ATTACKER_BUY;


        if (!AddedToButton)
        {
            myButton.onClick.AddListener(() => 
            {
                PurchaseIt();
            });

            StartCoroutine(checkCanBuyCoroutine());

            AddedToButton = true;
        }
    }

    /// <summary>
    /// Only refreshes the canBuy flag once a second from the current gold; button and colors are
    /// set by CheckCanBuy.
    /// </summary>
    IEnumerator checkCanBuyCoroutine()
    {
        WaitForSeconds t = new WaitForSeconds(1f);

        while(true)
        {
            //소모품 아이템이아니고 구매한 상태면? 반복 볼필요없음
            if (!ConsumableItem && isBought)
            {
                yield break;
            }

            canBuy = GameManager.Gold >= Cost;

            yield return t;
        }
    }

    /// <summary>
    /// Refreshes the column's look in priority order: tutorial hiding, lock, sold-out, pet stats
    /// with no pet, then affordability. Each early return leaves the later checks unapplied.
    /// </summary>
    public void CheckCanBuy()
    {
        if (GameManager.TutorialMode && !isTutorialItem)
        {
            this.gameObject.SetActive(false);
            return;
        }

        if (!CanUseThisColumn)
        {
            InitIsNotCanUse();
            return;
        }

        if(LockImage != null)
        {
            LockImage.enabled = false;
        }


        // A bought upgrade keeps the sold-out look from SetItemFalse, so the affordability colors
        // below must not overwrite it.
        if (!ConsumableItem && isBought)
        {
            return;
        }



        //Pet Cost Check
        if(myItemType == shopItemType.PET_PICKER_STATS)
        {
            // A stats upgrade is greyed out with no price while none of that pet is owned; the
            // same block repeats for attacker and spiter.
            if(GameManager.PET_PICKER_COUNT == 0)
            {
                coinIconImage.enabled = false;

                costText.text = string.Empty;

                if (iconImage.color != gameMng.shopFadeColor)
                {
                    iconImage.DOColor(gameMng.shopFadeColor, colorDurationTime).SetUpdate(true);
                }

                myButton.enabled = false;

                return;
            }
        }

        if (myItemType == shopItemType.PET_ATTACKER_STATS)
        {
            if (GameManager.PET_ATTACKER_COUNT == 0)
            {
                coinIconImage.enabled = false;

                costText.text = string.Empty;

                if (iconImage.color != gameMng.shopFadeColor)
                {
                    iconImage.DOColor(gameMng.shopFadeColor, colorDurationTime).SetUpdate(true);
                }

                myButton.enabled = false;

                return;
            }
        }

        if (myItemType == shopItemType.PET_SPITER_STATS)
        {
            if (GameManager.PET_SPITER_COUNT == 0)
            {
                coinIconImage.enabled = false;

                costText.text = string.Empty;

                if (iconImage.color != gameMng.shopFadeColor)
                {
                    iconImage.DOColor(gameMng.shopFadeColor, colorDurationTime).SetUpdate(true);
                }

                myButton.enabled = false;

                return;
            }
        }


        // Equal counts as affordable, e.g. 700 gold against a 700 cost enables the button.
        if (GameManager.Gold >= Cost)
        {
            myButton.enabled = true;

            if (iconImage.color != Color.white)
            {
                iconImage.DOColor(Color.white, colorDurationTime).SetUpdate(true);
            }

            coinIconImage.enabled = true;

            costText.color = GameManager.Instance.ShopColumnFadeInColor;
        }

        else
        {
            myButton.enabled = false;

            if (iconImage.color != gameMng.shopFadeColor)
            {
                iconImage.DOColor(gameMng.shopFadeColor, colorDurationTime).SetUpdate(true);
            }

            coinIconImage.enabled = true;

            costText.color = GameManager.Instance.ShopColumnFadeOutColor;
        }


        costText.text = string.Format("{0}", this.Cost);

    }

    /// <summary>
    /// Takes the item's tier position and its saved bought state, unlocks or locks the column,
    /// restores bought upgrades or reprices pets, and ends with CheckCanBuy.
    /// </summary>
    public void Init(int myindex, bool isbought)
    {
        // Tutorial items are always usable. Otherwise power, speed, tick and picker pet columns
        // are always open. The rest open for prime players or by their PurchasedColumnList slot (0
        // time, 1 attacker, 2 spiter, 3 keeper). A type matching none of these keeps its previous
        // CanUseThisColumn value.
        if(!isTutorialItem)
        {
            //Check CanUse
            if (myItemType == shopItemType.POWER || myItemType == shopItemType.SPEED || myItemType == shopItemType.TICK || myItemType == shopItemType.PET_PICKER_BUY || myItemType == shopItemType.PET_PICKER_STATS)
            {
                CanUseThisColumn = true;
            }

            else
            {

                if (GameManager.PrimePlayer)
                {
                    CanUseThisColumn = true;
                }

                else
                {
                    if (myItemType == shopItemType.TIME)
                    {
                        CanUseThisColumn = GameManager.PurchasedColumnList[0];
                    }


                    else if (myItemType == shopItemType.PET_ATTACKER_BUY || myItemType == shopItemType.PET_ATTACKER_STATS)
                    {
                        CanUseThisColumn = GameManager.PurchasedColumnList[1];
                    }


                    else if (myItemType == shopItemType.PET_SPITER_BUY || myItemType == shopItemType.PET_SPITER_STATS)
                    {
                        CanUseThisColumn = GameManager.PurchasedColumnList[2];
                    }

                    else if (myItemType == shopItemType.PET_KEEPER_BUY)
                    {
                        CanUseThisColumn = GameManager.PurchasedColumnList[3];
                    }
                }
            }
        }

        else
        {
            CanUseThisColumn = true;
        }

        



        if (!CanUseThisColumn)
        {
            InitIsNotCanUse();
            return;
        }


        if(LockImage != null)
        {
            LockImage.enabled = false;
        }

        // index must be set before SetIsBought, which uses it to mark the tier and grey out lower
        // tiers.
        index = myindex;



        // A saved upgrade reapplies its effect through SetBoughtCallback and reselects its tier
        // through SetIsBought, then OnPlayerUpgrade is raised.
        if(!ConsumableItem)
        {
            isBought = isbought;
           
            SetBoughtCallback(isBought);

            if(isBought)
            {
                SetIsBought();

                GameManager.OnPlayerUpgrade.Invoke();
            }
        }

        else
        {
            // The price grows with ownership: with 2 pickers owned, the next costs SetCost(3) =
            // 2100.
            switch(myItemType)
            {
                case shopItemType.PET_PICKER_BUY:
                    Cost = SetCost((int)GameManager.PET_PICKER_COUNT + 1);
                    break;

                case shopItemType.PET_ATTACKER_BUY:
                    Cost = SetCost((int)GameManager.PET_ATTACKER_COUNT + 1);
                    break;

                case shopItemType.PET_SPITER_BUY:
                    Cost = SetCost((int)GameManager.PET_SPITER_COUNT + 1);
                    break;
            }


            costText.text = string.Format("{0}", this.Cost);


            SetBoughtCallback(isBought);


        }


        CheckCanBuy();
    }


    /// <summary>
    /// When bought, shows sold-out for upgrades, refreshes the gold text and applies the effect via
    /// AddOffSet. When not bought, colors the icon and enables the button by affordability.
    /// </summary>
    private void SetBoughtCallback(bool bought) 
    {
        if(!GameManager.TutorialMode)
        {
            // Stops any running icon color tween so an older tween does not fight the new target
            // color.
            iconImage.DOKill(false);
        }

        

        if (bought) 
        {
            if(!ConsumableItem)
            {
                //구매아이템이면 소드아웃 이펙트 활성화
                SetItemFalse("SOLD OUT");
            }

            UIManager.Instance.SetGoldText();

            AddOffSet();
        }

        else 
        {


            if (GameManager.Gold >= Cost)
            {

                myButton.enabled = true;

                if (iconImage.color != Color.white)
                {
                    iconImage.DOColor(Color.white, colorDurationTime).SetUpdate(true);
                }


            }

            else
            {
                myButton.enabled = false;

                if (iconImage.color != gameMng.shopFadeColor)
                {
                    iconImage.DOColor(gameMng.shopFadeColor, colorDurationTime).SetUpdate(true);
                }
            }


            coinIconImage.enabled = true;

            costText.text = string.Format("{0}", this.Cost);
        }
    }

    private void SetBoughtTextFade(bool bought)
    {
    }

    /// <summary>
    /// Marks an item as no longer purchasable: button off, coin hidden, icon grey and label
    /// replaced (SOLD OUT, or empty for lower tiers). Setting isBought makes PurchaseIt and
    /// CheckCanBuy skip it.
    /// </summary>
    public void SetItemFalse(string soldName)
    {
        myButton.enabled = false;

        coinIconImage.enabled = false;

        if (iconImage.color != Color.gray)
        {
            iconImage.DOColor(Color.gray, colorDurationTime).SetUpdate(true);
        }


        costText.text = string.Format(soldName);

        isBought = true;
    }

    /// <summary>
    /// Refuses bought upgrades and unaffordable items. Gold is deducted before SetBoughtCallback so
    /// the refreshed gold text shows the new total.
    /// </summary>
    public void PurchaseIt()
    {

        //Pet Cost Check
        if (!ConsumableItem && isBought)
        {
            return;
        }

        if (GameManager.Gold < Cost)
        {
            return;
        }


        transform.DOKill(false);

        GameManager.Gold -= this.Cost;

        // For pets, the spawn happens at the current count, then SetIsBought raises the count and
        // reprices. With 0 owned you pay 700, the count becomes 1 and the next price is 1400.
        SetBoughtCallback(true);

        //사야되는 아이템의 정보를 설정해줌
        SetIsBought();

        SoundManager.Instance.OnUpgradeSuccess();

        if(!ConsumableItem)
        {
            //구매여부를 true로 함
            isBought = true;

            canBuy = false;
        }


        // Reset after the DOKill above, so repeated clicks punch from normal size instead of
        // stacking.
        transform.localScale = Vector3.one;

        // SetUpdate(true) runs the tween on unscaled time, so it animates even when Time.timeScale
        // is 0.
        transform.DOPunchScale(new Vector3(0.25f, 0.25f, 0.25f), 1f, 10, 1f).SetUpdate(true);

        // Spending gold changes what the other columns can afford, so the manager is asked to
        // recheck them.
        gameMng.CheckShoplItemCanBuy();

        GameManager.OnPlayerUpgrade.Invoke();
    }

    /// <summary>
    /// Tier upgrades mark their slot, select the matching type and grey out every lower tier. Pet
    /// buys raise the count and reprice. Pet stats mark their slot and rebuild that pet list.
    /// </summary>
    public void SetIsBought()
    {

        switch (myItemType)
        {
            case shopItemType.SPEED:
                GameManager.SpeedItemBought[index] = true;

                // The cast binds to index before the addition, so tier 0 selects SpeedType value
                // 1. Weapons use the same offset, while food and watch types use index directly.
                GameManager.mySpeedType = (SpeedType)index + 1;
                
                for (int i = 0; i < index; i++)
                {
                    gameMng.SpeedItemList[i].SetItemFalse(string.Empty);
                }

                
                break;

            case shopItemType.POWER:
                GameManager.PowerItemBought[index] = true;


                GameManager.myWeaponType = (WeaponType)index + 1;

                
                //TUTORIAL MODE SETTING STEP 4
                if (GameManager.TutorialMode )
                {
                    // Advances only when the tutorial is waiting at step 4, so later power
                    // purchases leave the step alone.
                    if(GameManager.tutorialSteps == TutotialSteps.STEP_4)
                    {
                        GameManager.tutorialSteps = TutotialSteps.STEP_5;
                        UIManager.Instance.SetTutorialAnimation(5);
                        
                        Debug.Log("TUTORIAL STEP IS NEXT LV.5");
                    }

                }

                for (int i = 0; i < index; i++)
                {
                    gameMng.PowerItemList[i].SetItemFalse(string.Empty);
                }




                break;
            case shopItemType.TICK:
                GameManager.TickItemBought[index] = true;

                GameManager.myFoodType = (FoodType)index;
 
                for (int i = 0; i < index; i++)
                {
                    gameMng.TickItemList[i].SetItemFalse(string.Empty);
                }
                break;
            case shopItemType.TIME:
                GameManager.TimeItemBought[index] = true;

                GameManager.myWatchType = (WatchType)index;

                for (int i = 0; i < index; i++)
                {
                    gameMng.TimeItemList[i].SetItemFalse(string.Empty);
                }
                break;

            case shopItemType.PET_PICKER_BUY:

                //TUTORIAL MODE SETTING STEP 6
                if (GameManager.TutorialMode)
                {
                    if (GameManager.tutorialSteps == TutotialSteps.STEP_6)
                    {
                        GameManager.tutorialSteps = TutotialSteps.STEP_7;
                        UIManager.Instance.SetTutorialAnimation(7);

                        Debug.Log("TUTORIAL STEP IS NEXT LV.7");
                    }
                }

                GameManager.PET_PICKER_COUNT += 1;

                Cost = SetCost((int)GameManager.PET_PICKER_COUNT + 1);

                costText.text = string.Format("{0}", this.Cost);

                break;


            case shopItemType.PET_PICKER_STATS:

                GameManager.PET_Picker_ItemBought[index] = true;

                gameMng.ResetPetList(0);

                break;




            case shopItemType.PET_ATTACKER_BUY:
                GameManager.PET_ATTACKER_COUNT += 1;

                Cost = SetCost((int)GameManager.PET_ATTACKER_COUNT + 1);

                costText.text = string.Format("{0}", this.Cost);

                break;

            case shopItemType.PET_ATTACKER_STATS:

                GameManager.PET_Attacker_ItemBought[index] = true;

                gameMng.ResetPetList(1);

                break;


            case shopItemType.PET_SPITER_BUY:
                GameManager.PET_SPITER_COUNT += 1;

                Cost = SetCost((int)GameManager.PET_SPITER_COUNT + 1);


                costText.text = string.Format("{0}", this.Cost);

                break;

            case shopItemType.PET_SPITER_STATS:

                GameManager.PET_Spiter_ItemBought[index] = true;

                gameMng.ResetPetList(2);

                break;

            case shopItemType.PET_KEEPER_BUY:
                GameManager.PET_Keeper_ItemBought = true;

                break;
        }
    }

    /// <summary>
    /// Tier upgrades overwrite the player stat with addOffset, pet stats upgrades add addOffset to
    /// that pet's power, and pet purchases spawn a pet of the matching kind.
    /// </summary>
    public void AddOffSet()
    {
        if(isAdded)
        {
            return;
        }



        // Only non-consumables latch isAdded; pet purchases stay unlatched so every buy spawns
        // another pet.
        if(!ConsumableItem)
        {
            isAdded = true;
        }



        switch (myItemType)
        {

            case shopItemType.SPEED:
                GameManager.PLAYER_SPEED = addOffset;
                break;



            case shopItemType.POWER:
                GameManager.PLAYER_POWER = addOffset;
                break;



            case shopItemType.TICK:
                GameManager.PLAYER_TICKPOWER = addOffset;
                break;
            case shopItemType.TIME:
                GameManager.PLAYER_COIN_DELAY = addOffset;
                break;
            case shopItemType.PET_PICKER_BUY:

                gameMng.SpawnPet(0);

                break;

            case shopItemType.PET_PICKER_STATS:

                GameManager.PET_PICKER_POWER += addOffset;

                break;

            case shopItemType.PET_ATTACKER_BUY:

                gameMng.SpawnPet(1);

                break;

            case shopItemType.PET_ATTACKER_STATS:

                GameManager.PET_ATTACKER_POWER += addOffset;

                break;

            case shopItemType.PET_SPITER_BUY:

                gameMng.SpawnPet(2);

                break;

            case shopItemType.PET_SPITER_STATS:

                GameManager.PET_SPITER_POWER += addOffset;

                break;

            case shopItemType.PET_KEEPER_BUY:

                gameMng.SpawnPet(3);

                break;
        }
    }

    /// <summary>
    /// Price for the given pet number, e.g. SetCost(3) = 700 * 3 = 2100.
    /// </summary>
    int SetCost(int index)
    {
        return defaultCost * index;
    }

    /// <summary>
    /// Locked look: lock image on, no price, greyed icon and disabled button.
    /// </summary>
    void InitIsNotCanUse()
    {
        if (LockImage != null)
        {
            LockImage.enabled = true;
        }


        coinIconImage.enabled = false;

        costText.text = string.Empty;

        if (iconImage.color != gameMng.shopFadeColor)
        {
            iconImage.DOColor(gameMng.shopFadeColor, colorDurationTime).SetUpdate(true);
        }


        myButton.enabled = false;
    }
}
