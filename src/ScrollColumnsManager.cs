/*
 * Runs the hat-selection carousel. On enable it restores the saved hat index, measures the column
 * spacing and initializes every column. It then snaps the grid to that column and starts a
 * per-frame coroutine. Each frame the coroutine wraps far-off columns to the other end of the
 * strip and marks the column nearest `CenterPosition` as center. It then updates missions, arrows,
 * the hat, the start button and the purchase buttons, and eases the grid toward that column.
 * `SaveCharacterIndex` persists the last usable centered hat.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public class ScrollColumnsManager : MonoBehaviour {
	public ScrollColumns[] scrollColumns;
	public Transform[] LizardHatList;
	public Transform[] PurchaseButtons;

	public RectTransform CenterPosition;
	public RectTransform ColumnGrid;

	public Transform startButton;

	public ScrollColumns centerColumns;
	public MissionListManager missionManager;

	private int bttnLength;
	private int bttnDistance;
	private float[] distance;
	private float[] distRePosition;
	private float minDistance;
	private int minButtonNum;

	private int savedChrIndex;

	public Transform LeftArrow;
	public Transform RightArrow;

	void OnEnable () {
		
		
		// The saved index is used directly as an array index into `scrollColumns`, so it must be
		// below `scrollColumns.Length`.
		int currentHatIndex =  ObscuredPrefs.HasKey ("CurrentHatIndex") ? ObscuredPrefs.GetInt ("CurrentHatIndex") : 0;
		centerColumns = scrollColumns [currentHatIndex];
		bttnLength = scrollColumns.Length;
		distance = new float[bttnLength];
		distRePosition = new float[bttnLength];
		// Spacing comes from the first two columns' anchored x, so at least two columns are
		// needed. For example, x values of 0 and 96 give 96.
		bttnDistance = (int)Mathf.Abs(scrollColumns [1].GetComponent<RectTransform> ().anchoredPosition.x - scrollColumns [0].GetComponent<RectTransform> ().anchoredPosition.x);

		// `Init` must run before the coroutine starts, because it sets `myRect` and `CanUse`,
		// which the coroutine reads.
		foreach (var item in scrollColumns) {
			item.Init ();
		}

		StartCoroutine ("UpdateCoroutine");

		SetCenterOnStart (currentHatIndex);
		SetArrow (currentHatIndex);
	}

	void OnDisable () {
		StopCoroutine ("UpdateCoroutine");
		ColumnGrid.DOKill ();

	}

	private IEnumerator UpdateCoroutine () {
		while (true) {
			for (int i = 0; i < scrollColumns.Length; i++) {
				distRePosition[i] = CenterPosition.position.x - scrollColumns[i].myRect.position.x;
				distance[i] = Mathf.Abs(distRePosition[i]);

				// A column more than 400 units to one side of center is shifted by the whole strip
				// width (count × spacing) to the other side. This makes the carousel loop. For
				// example, 12 columns at 96 units each shift by 1152.
				if(distRePosition[i] > 400)
				{
					float curX = scrollColumns[i].myRect.anchoredPosition.x;
					float curY = scrollColumns[i].myRect.anchoredPosition.y;

					Vector2 newAnchorsPos = new Vector2(curX + (bttnLength * bttnDistance), curY);

					scrollColumns[i].myRect.anchoredPosition = newAnchorsPos;	
					Debug.Log ("One");
				}
				if(distRePosition[i] < -400)
				{
					float curX = scrollColumns[i].myRect.anchoredPosition.x;
					float curY = scrollColumns[i].myRect.anchoredPosition.y;

					Vector2 newAnchorsPos = new Vector2(curX - (bttnLength * bttnDistance), curY);

					scrollColumns[i].myRect.anchoredPosition = newAnchorsPos;	
					Debug.Log ("Two");
				}

			}

			// Every column whose distance equals the minimum is marked center. On a tie, the last
			// one in the array wins `minButtonNum` and `centerColumns`.
			minDistance = Mathf.Min(distance);

			for (int x = 0; x < scrollColumns.Length; x++) {
				var isCenter = minDistance == distance[x] ? true : false;

				scrollColumns [x].IamCenter = isCenter;

				if (isCenter) {
					missionManager.ResetMissionColumns (scrollColumns[x].myIndex);

					minButtonNum = x;	
					// The slide sound and arrow update happen only when the center column changes,
					// not every frame.
					if (centerColumns != scrollColumns[x]) {
						centerColumns = scrollColumns[x];
						SoundManager.Instance.OnSlide ();
						SetArrow (centerColumns.myIndex);
					}


					// `savedChrIndex` follows only usable columns. A locked column in the center
					// leaves the last usable choice in place.
					if (centerColumns.CanUse) {
						savedChrIndex = scrollColumns[x].myIndex;

						ChangeHat (x);
					}
				}
			}


			startButton.gameObject.SetActive (centerColumns.CanUse);

			// A purchase button appears only for a locked column flagged as purchasable. Passing 3
			// hides all of them.
			var isPurchaseitem = (!centerColumns.CanUse && centerColumns.isPurchaseItem);

			if (isPurchaseitem) {
				SetPurchaseButton (centerColumns.purchaseIndex);
			} else {
				SetPurchaseButton (3);
			}

			// Targeting the negative of the center column's anchored x brings that column to the
			// grid's origin.
			LerpToBttn (-scrollColumns [minButtonNum].myRect.anchoredPosition.x);


			yield return null;
		}
		
	}

	/// <summary>
	/// Moves the grid a fraction `deltaTime * 5` of the remaining gap each frame. At 60 fps that is
	/// about 8% per frame.
	/// </summary>
	void LerpToBttn(float position)
	{

		float newX = Mathf.Lerp(ColumnGrid.anchoredPosition.x, position, Time.deltaTime * 5f);
		Vector2 newPos = new Vector2(newX, ColumnGrid.anchoredPosition.y);
		ColumnGrid.anchoredPosition = newPos;
	}

	/// <summary>
	/// Does nothing when the centered column is locked, so a locked hat is never saved.
	/// </summary>
	public void SaveCharacterIndex () {
		if (!centerColumns.CanUse) {
			return;
		}

 		GameManager.CurrentHatIndex = savedChrIndex;
		ObscuredPrefs.SetInt ("CurrentHatIndex",GameManager.CurrentHatIndex);
	}
		

	/// <summary>
	/// Places the grid directly with no easing, using the fixed offset for `index`.
	/// </summary>
	public void SetCenterOnStart (int index) {
		
		centerColumns = scrollColumns [index];

		float x = returnXPos (index);

		Vector2 newPos = new Vector2(x, ColumnGrid.anchoredPosition.y);
		ColumnGrid.anchoredPosition = newPos;
		missionManager.ResetMissionColumns (scrollColumns [index].myIndex);

		ChangeHat(scrollColumns [index].myIndex);

	}

	/// <summary>
	/// Maps a column index to a fixed grid x offset. Any index outside 0 to 11 returns 0.
	/// </summary>
	private float  returnXPos (int index) {
		float  xpos = 0;


		switch (index) {
		case 0:
			xpos = -96;
			break;
		case 1:
			xpos = -288;
			break;
		case 2:
			xpos = -384;
			break;
		case 3:
			xpos = -480;
			break;
		case 4:
			xpos = -576;
			break;
		case 5:
			xpos = -672;
			break;
		case 6:
			xpos = -768;
			break; 
		case 7:
			xpos = -864;
			break;
		case 8:
			xpos = -960;
			break;
		case 9:
			xpos = -1056;
			break;
		case 10:
			xpos = -1152;
			break;
		case 11:
			xpos = -192;
			break;
		}

		return xpos;
	}
	
	/// <summary>
	/// Activates only the `LizardHatList` entry at `centerColumns.myIndex` and hides the rest. If
	/// that index is beyond the list, all entries are hidden.
	/// </summary>
	public void ChangeHat (int index) {
	
		for (int i = 0; i < LizardHatList.Length; i++) {
			if (i == centerColumns.myIndex) {
				LizardHatList[centerColumns.myIndex].gameObject.SetActive(true);
			} else {
				LizardHatList [i].gameObject.SetActive (false);
			}
		}
	
	}

	/// <summary>
	/// Index 0 hides the left arrow and index 10 hides the right one. Any other index shows both.
	/// The `activeInHierarchy` checks skip redundant `SetActive` calls.
	/// </summary>
	public void SetArrow (int index ) {
		if (index == 0) {
			if (LeftArrow.gameObject.activeInHierarchy) {
				LeftArrow.gameObject.SetActive (false);	
			}

			if (!RightArrow.gameObject.activeInHierarchy) {
				RightArrow.gameObject.SetActive (true);
			}
		} else if (index == 10) {
			if (!LeftArrow.gameObject.activeInHierarchy) {
				LeftArrow.gameObject.SetActive (true);	
			}

			if (RightArrow.gameObject.activeInHierarchy) {
				RightArrow.gameObject.SetActive (false);
			}
		} else {

			if (!LeftArrow.gameObject.activeInHierarchy) {
				LeftArrow.gameObject.SetActive (true);	
			}


			if (!RightArrow.gameObject.activeInHierarchy) {
				RightArrow.gameObject.SetActive (true);
			}
		}
	}

	/// <summary>
	/// An index of 3 or more hides every purchase button. Otherwise only the button at `index` is
	/// shown.
	/// </summary>
	private void SetPurchaseButton (int index)
	{

		if (index >= 3) {
			for (int i = 0; i < PurchaseButtons.Length; i++) {
				PurchaseButtons [i].gameObject.SetActive (false);
			}
			return;
		} 


		for (int i = 0; i < PurchaseButtons.Length; i++) {
			if (i == index) {
				PurchaseButtons [index].gameObject.SetActive (true);
			} else {
				PurchaseButtons [i].gameObject.SetActive (false);
			}
		}


		
	}
}
