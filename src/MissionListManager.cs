/*
 * Fills the mission list by deciding, for each column, whether it is cleared and whether it is the
 * current one, then handing a sprite, tint and text to MissionColumn.Init. ResetMissionColumns
 * also tweens the list content vertically; ResetInGameMissionColumns refreshes the same rows
 * without a highlight or scroll.
 */
using UnityEngine;
using DG.Tweening;

public class MissionListManager : MonoBehaviour {
    public RectTransform Contants;
    public MissionColumn[] MissionColumnList;
    public Sprite[] CheckImages;
    public Color isCurrentColor;
    public Color isNotCurrentColor;
    /// <summary>
    /// Row texts by column index; with eleven entries, MissionColumnList may hold at most eleven
    /// columns or MissionStrings[i] goes out of range.
    /// </summary>
    string[] MissionStrings = new string[]
    {
        "COMPLETE BEFORE 15 DAYS",
        "COMPLETE BEFORE 14 DAYS",
        "COMPLETE BEFORE 13 DAYS",
        "COMPLETE BEFORE 12 DAYS",
        "COMPLETE BEFORE 11 DAYS",
        "COMPLETE BEFORE 10 DAYS",
        "COMPLETE BEFORE 9 DAYS",
        "GET IT ON  <color=#ffff00ff>0.99$</color>",
        "GET IT ON  <color=#ffff00ff>0.99$</color>",
        "GET IT ON  <color=#ffff00ff>1.99$</color>",
        "LIKE OUR FACEBOOK"
    };

    public void ResetMissionColumns(int index)
    {
        // Maps the caller's one-based mission number to a column: index 3 highlights column 2,
        // while both 10 and 11 highlight column 10.
        int currentIndex = (index == 11) ? 10 : index - 1;
        
        int facebookMissionIndex = 10;

        // Killing running tweens first keeps a quick second call from fighting the previous
        // scroll.
        Contants.DOKill();
        // Missions 7 to 10 move the content up in steps of 25, from 112 to 187; every other index
        // settles at 87, all over 0.15 seconds.
        if (index == 7)
            Contants.DOAnchorPosY(112, 0.15f).SetEase(Ease.Linear);
        else if (index == 8)
            Contants.DOAnchorPosY(137, 0.15f).SetEase(Ease.Linear);
        else if (index == 9)
            Contants.DOAnchorPosY(162, 0.15f).SetEase(Ease.Linear);
        else if (index == 10)
            Contants.DOAnchorPosY(187, 0.15f).SetEase(Ease.Linear);
        else
            Contants.DOAnchorPosY(87, 0.15f).SetEase(Ease.Linear);
        
        for(int i = 0; i < MissionColumnList.Length; i++)
        {
            bool isClear = false;
            // Column 10 takes its cleared state from CharacterHatBought[11] rather than from the
            // stored mission flags.
            if (i == facebookMissionIndex)
            {
                isClear = GameManager.CharacterHatBought[11];
            }
            
            else
            {
                isClear = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("MissionClearStats" + i) ? CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("MissionClearStats" + i) : false;
            }

            bool isCurrent = currentIndex == i;
            

            Sprite checkImage = new Sprite();
            // CheckImages[0] marks a cleared row and CheckImages[1] an uncleared one.
            if (isClear)
            {
                checkImage = CheckImages[0];
            }   
            else
            {
                checkImage = CheckImages[1];
            }
                
            MissionColumnList[i].Init(i, checkImage, (isCurrent ? isCurrentColor : isNotCurrentColor), MissionStrings[i]);
        }
    }

    public void ResetInGameMissionColumns(int index)
    {
        int facebookMissionIndex = 10;
        

        for (int i = 0; i < MissionColumnList.Length; i++)
        {
            bool isClear = false;
            if (i == facebookMissionIndex)
            {
                isClear = GameManager.CharacterHatBought[11];
            }

            else
            {
                isClear = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("MissionClearStats" + i) ? CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("MissionClearStats" + i) : false;
            }

            

            Sprite checkImage = new Sprite();
            if (isClear)
            {
                checkImage = CheckImages[0];
            }
            else
            {
                checkImage = CheckImages[1];
            }

            // Unlike ResetMissionColumns, no row is tinted as current.
            MissionColumnList[i].Init(i, checkImage, isNotCurrentColor, MissionStrings[i]);
        }
    }

}
