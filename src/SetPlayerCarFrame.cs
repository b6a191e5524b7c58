/*
 * Relays SetFrame1 and SetFrame2 calls to the _PlayerHero on its grandparent transform, which is
 * looked up again on each enable.
 */
using UnityEngine;

public class SetPlayerCarFrame : MonoBehaviour {
	private _PlayerHero playerObj;

	void OnEnable(){
		playerObj = transform.parent.parent.GetComponent<_PlayerHero>();
	}

	public void SetFrame1(){
		playerObj.SetCarFrame1();
	}

	public void SetFrame2(){
		playerObj.SetCarFrame2();
	}
}
