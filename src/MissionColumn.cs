/*
 * Shows one mission row: a check sprite on child "CheckImage", a tint on this object's own Image
 * and text on child "MissionInfoText", each found once and cached. Init also copies the row's
 * stored clear flag into GameManager.MissionClearStats.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionColumn : MonoBehaviour {
    public int myIndex;
    UnityEngine.UI.Image myImage;
    UnityEngine.UI.Image BGCurrent;
    UnityEngine.UI.Text myMissionText;

    private void OnEnable()
    {
        if (myImage == null)
        {
            myImage = transform.FindChild("CheckImage").GetComponent<Image>();
        }

        if (BGCurrent == null)
        {
            BGCurrent = GetComponent<Image>();
        }

        if(myMissionText == null)
        {
            myMissionText = transform.FindChild("MissionInfoText").GetComponent<UnityEngine.UI.Text>();
        }
    }

    public void Init(int index, Sprite isClearImage, Color currentColor, string missionString)
    {
        if(index != myIndex)
        {
            myIndex = index;
        }

        // The key is "MissionClearStats" plus the index, e.g. "MissionClearStats3"; a missing key
        // counts as not cleared.
        GameManager.MissionClearStats[myIndex] = 
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("MissionClearStats" + myIndex) ? CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("MissionClearStats" + myIndex) : false;

        // Init can run on an inactive object before OnEnable has cached anything, so the lookups
        // are repeated here.
        if (myImage == null)
        {
            myImage = transform.FindChild("CheckImage").GetComponent<Image>();
        }
        // Each write happens only when the value differs, skipping redundant UI updates.
        if(myImage.sprite != isClearImage)
        {
            myImage.sprite = isClearImage;
        }

        if (BGCurrent == null)
        {
            BGCurrent = GetComponent<Image>();
        }
        if(BGCurrent.color != currentColor)
        {
            BGCurrent.color = currentColor;
        }

        if (myMissionText == null)
        {
            myMissionText = transform.FindChild("MissionInfoText").GetComponent<UnityEngine.UI.Text>();
        }

        myMissionText.text = missionString;
    }
}
