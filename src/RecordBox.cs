/*
 * Slides a lap-record panel in, fills it and slides it out again. `SetOn` snaps the panel off to
 * one side, tweens it on and then chains `SetOff`, which deactivates the object when the tween
 * ends. It also compares the lap time with the player's section best and with a stored per-track
 * world record. That record is updated in `ObscuredPrefs` when beaten. The `WORLD_RECORD_*` fields
 * hold the fallback values and are refreshed from prefs each time.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class RecordBox : MonoBehaviour {
	public Text MyBestRecordText;
	public Text WorldRecordText;
	public Text CompareBestText;
	public Text CompareWorldText;

	private RectTransform myRectPos;

	public float onSpeed;
	public float offSpeed;
	public float offDelay;

	public Color UppertoColor;
	public Color LowertoColor;

	public float OnPositionX = -250f;
	public float OffPositionX = 2f;

	private float WORLD_RECORD_ONE = 373.8f;
	private float WORLD_RECORD_TWO = 455.5f;

	/// <summary>
	/// `myRectPos` is cached here, so `SetOn` and `SetOff` need the object to have been enabled
	/// once.
	/// </summary>
	void OnEnable () {
		myRectPos = GetComponent<RectTransform>();
		gameObject.SetActive (true);
	}

	public void FindWorldRecords () {
		WORLD_RECORD_ONE = ObscuredPrefs.HasKey ("WORLD_RECORD_ONE") ? ObscuredPrefs.GetFloat ("WORLD_RECORD_ONE") : 373.8f;
		WORLD_RECORD_TWO = ObscuredPrefs.HasKey ("WORLD_RECORD_TWO") ? ObscuredPrefs.GetFloat ("WORLD_RECORD_TWO") : 455.5f;	
	}

	public void SetOn (float currentScore ,float bestScore ,float sectionScore ,bool isOne ) {

		SoundManager.Instance.OnTimeLap ();

		// Killing running tweens stops a pending slide-out from deactivating the panel
		// mid-display.
		myRectPos.DOKill ();

		// A zero-duration tween snaps the panel to the mirrored off-screen x, so every slide-in
		// starts from the same place.
		myRectPos.DOAnchorPosX (-OffPositionX, 0);

		myRectPos.DOAnchorPosX (OnPositionX, onSpeed).SetEase (Ease.OutBack).OnComplete (()=>{
			SetOff (offDelay);
		});

		var isFaster = false;
		// A `bestScore` of 0 or less means no personal record exists. In that case no comparison
		// is shown.
		if (bestScore > 0) {
			// Ties count as faster. The sign prefix carries the direction, because `FormatSeconds`
			// drops the sign.
			isFaster = currentScore <= sectionScore  ? true : false;
			CompareBestText.color = isFaster ? UppertoColor : LowertoColor;

			var bestDiff = 0f;
			if (isFaster) {
				bestDiff = sectionScore - currentScore;
				CompareBestText.text = "-" + FormatSeconds (bestDiff);
			}
			else {
				bestDiff = currentScore - sectionScore;
				CompareBestText.text = "+" + FormatSeconds (bestDiff);
			}

			MyBestRecordText.text = FormatSeconds(sectionScore);
		} else {
			CompareBestText.text = string.Empty;
			MyBestRecordText.text = "NO RECORD";
		}

		FindWorldRecords ();
		// `isOne` selects which stored record applies.
		var checkWorldRecord = isOne ? WORLD_RECORD_ONE : WORLD_RECORD_TWO;
		 isFaster = currentScore <= checkWorldRecord ? true : false;
		if (isFaster) {
			// The new record is saved here, but the comparison below still uses the local
			// `checkWorldRecord`. The display therefore shows the margin against the previous
			// record.
			if (isOne) {
				ObscuredPrefs.SetFloat ("WORLD_RECORD_ONE",currentScore);
			}
			else {
				ObscuredPrefs.SetFloat ("WORLD_RECORD_TWO",currentScore);
			}
		}


		isFaster = currentScore <= checkWorldRecord ? true : false;
		CompareWorldText.color = isFaster ? UppertoColor : LowertoColor;

		var worldDiff = 0f;

		if (isFaster ) {

			worldDiff = currentScore - checkWorldRecord;
			CompareWorldText.text = "-" + FormatSeconds(worldDiff);	
		} else {
			worldDiff = checkWorldRecord - currentScore;
			CompareWorldText.text = "+" + FormatSeconds(worldDiff);
		}

		WorldRecordText.text = FormatSeconds(checkWorldRecord);
	
	}

	public void SetOff (float delay) {
		myRectPos.DOKill ();
		myRectPos.DOAnchorPosX (OffPositionX, offSpeed).SetDelay(delay).SetEase (Ease.InBack).OnComplete (()=> {
			gameObject.SetActive(false);
		});

	}
	/// <summary>
	/// Formats seconds as "MM : SS : CC", truncating to whole centiseconds. For example, 83.456
	/// gives cent 8345, minutes 1, seconds 23 and centiseconds 45, so "01 : 23 : 45". The absolute
	/// value is taken first, so callers supply the sign.
	/// </summary>
	private string FormatSeconds(float elapsed) {
		
		elapsed = Mathf.Abs(elapsed);

		int cent = (int)(elapsed * 100.0f);
		int minutes = cent / (60 * 100);
		int seconds = (cent % 6000) / 100;
		int centiseconds = cent % 100;
		return string.Format("{0:00} : {1:00} : {2:00}", minutes, seconds, centiseconds);
	}

}
