/*
 * Shows whether the in-app column at `index` is already bought, reading the flag from
 * `GameManager.PurchasedColumnList`. `OnEnable` caches the `Button` and then calls `Reset`, so
 * `Reset` relies on `myButton` being set first. A bought column gets its texts cleared, shows "GOT
 * IT" and has its image and button disabled. An unbought column has both re-enabled.
 */
using UnityEngine;
using UnityEngine.UI;
public class InappPanelColumns : MonoBehaviour {
	public int index;
	public Text UNLOCKText;
	public Text InfoText;
	public Text GotItTEXT;

	public Image button;
	private Button myButton;

	public float myOutY;
	public float myDefaultY;

	void OnEnable () {
		myButton = button.GetComponent<Button> ();

		Reset ();
	}
	public void Reset () {
		if (isPurchased (index)) {
			UNLOCKText.text = string.Empty;
			InfoText.text = string.Empty;
			GotItTEXT.text = "GOT IT";

			button.enabled = false;
			myButton.enabled = false;
		 } else {
			button.enabled = true;
			myButton.enabled = true;
		}
	}

	/// <summary>
	/// Disables only the `Button` component and leaves the image enabled.
	/// </summary>
	public void OnOut () {
		myButton.enabled = false;
	}

	public void SetToCenter () {
		var recttransform = GetComponent<RectTransform>  ();
		
		// Moves the panel to x = 0 and keeps its current y.
		recttransform.anchoredPosition = new Vector2 (0, recttransform.anchoredPosition.y);
	}

	/// <summary>
	/// Only indexes 0 to 3 are looked up. Any other index counts as not purchased and returns
	/// false.
	/// </summary>
	bool isPurchased (int index ) {
		bool purchased = false;

		if (index == 0) {
			 purchased = GameManager.PurchasedColumnList[0];
		} else if (index == 1) {
			purchased = GameManager.PurchasedColumnList[1];
		} else if (index == 2) {
			purchased = GameManager.PurchasedColumnList[2];
		} else if (index == 3) {
			purchased = GameManager.PurchasedColumnList[3];
		}


		return purchased;
	}
}
