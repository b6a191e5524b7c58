using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Panel for one paid column; index picks the entry of GameManager.PurchasedColumnList it reflects.
/// </summary>
public class InappPanelColumns : MonoBehaviour {
	public int index;
	public Text UNLOCKText;
	public Text InfoText;
	public Text GotItTEXT;

	public Image button;
	private Button maButton;

	public float myOutY;
	public float myDefaultY;

	void OnEnable () {
		// Cached here because Reset and OnOut both touch it; they must not run before OnEnable.
		maButton = button.GetComponent<Button> ();

		Reset ();
	}
	public void Reset () {
		// Owned columns lose their buy button and show the owned label instead.
		if (returnBool (index)) {
			UNLOCKText.text = string.Empty;
			InfoText.text = string.Empty;
			GotItTEXT.text = "GOT IT";

			button.enabled = false;
			maButton.enabled = false;
		 } else {
			button.enabled = true;
			maButton.enabled = true;
		}
	}

	public void OnOut () {
		maButton.enabled = false;
	}

	public void SetToCenter () {
		var recttransform = GetComponent<RectTransform>  ();
		
		recttransform.anchoredPosition = new Vector2 (0, recttransform.anchoredPosition.y);
	}

	bool returnBool (int index ) {
		bool tru = false;

		if (index == 0) {
			 tru =(bool)GameManager.PurchasedColumnList[0];
		} else if (index == 1) {
			tru = (bool)GameManager.PurchasedColumnList[1];
		} else if (index == 2) {
			tru = (bool)GameManager.PurchasedColumnList[2];
		} else if (index == 3) {
			tru = (bool)GameManager.PurchasedColumnList[3];
		}


		return tru;
	}
}
