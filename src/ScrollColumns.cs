/*
 * Represents one hat entry in a scrolling carousel. `Init` loads whether this entry's hat is owned
 * into `GameManager.CharacterHatBought`, treating index 0 as always owned. It copies that flag to
 * `CanUse` and tints the "CheckImage" child to match. While enabled, a coroutine eases the scale
 * toward 1.6 when the manager sets `IamCenter`, and toward 1 otherwise.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class ScrollColumns : MonoBehaviour {
	
	public int myIndex;
	public RectTransform myRect;
	public bool IamCenter;
	public bool CanUse;
	public bool isPurchaseItem;
	public int purchaseIndex;


	private Vector3 defaultSize = Vector3.one;
	private Vector3 BiggerSize = Vector3.one * 1.6f;
	private Image myImage;
	
	private IEnumerator myCoroutine;

	public void Init () {
		myRect = GetComponent<RectTransform>();


		if (myIndex != 0) {
			GameManager.CharacterHatBought [myIndex] = ObscuredPrefs.HasKey ("CharacterHatBought" + myIndex) ? ObscuredPrefs.GetBool ("CharacterHatBought" + myIndex) : false;
		} else {
			GameManager.CharacterHatBought [0] = true;	
		}

		CanUse = GameManager.CharacterHatBought [myIndex];
		myImage = transform.FindChild ("CheckImage").GetComponent<Image> ();

		SetThisColor (CanUse);
	}

	/// <summary>
	/// Shows white when usable and dark grey otherwise. It needs `Init` to have run first so that
	/// `myImage` is set.
	/// </summary>
	public void SetThisColor (bool canUse) {

		myImage.color = canUse ? Color.white : GameManager.getColorBaseFloat (50,50,50,255);
	}

	void OnEnable()
	{
		myCoroutine = CheckIsCenter ();
		StartCoroutine (myCoroutine);
	}

	void OnDisable()
	{
		StopCoroutine (myCoroutine);
	}

	private IEnumerator CheckIsCenter ()
	{
		var wffu = new WaitForFixedUpdate ();


		while (true) {
			// Each step moves the scale a fraction `deltaTime * 5` of the remaining gap. For
			// example, at a `deltaTime` of 0.02 it closes 10% per step, giving a smooth approach
			// that never overshoots.
			transform.localScale = IamCenter ? Vector3.Lerp (transform.localScale,BiggerSize, Time.deltaTime * 5f) : Vector3.Lerp (transform.localScale,defaultSize, Time.deltaTime * 5f);

			yield return wffu;
		}
	}

	
}
