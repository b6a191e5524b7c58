/*
 * Runs a pooled gold pickup with a 2D physics body. Each spawn resets its sprite, physics and
 * collider and turns eating off, then Shoot or SpiterShoot launches it and turns eating on.
 * Touching the ground layer starts a delayed fade, after which the item returns itself to the
 * pool. PlayerPick adds Index to the gold total, shows a floating number, plays a sound and
 * despawns. During tutorial step 2 a flagged item also shows a pulsing marker until SetOffEatMe
 * hides it.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Items : MonoBehaviour
{
 
	public bool isTutoGold;

	/// <summary>
	/// Amount added to the gold total on pickup and shown in the floating text.
	/// </summary>
	public int Index = 1;
	float durationTime = 1;
	float defaultDelay = 3f;
	/// <summary>
	/// Extra seconds set through InitDelay and added to defaultDelay before the ground fade starts;
	/// an offset of 0.5 waits 3.5 seconds, then fades over 1 second.
	/// </summary>
	float durationDelayBonus;


	[HideInInspector] public bool canEat = true;
	BoxCollider2D myCollider;
	Rigidbody2D myRig;
	SpriteRenderer myRenderer;
	Transform myTransform;

	Transform EatThisImage;

 


	void OnSpawned()
	{
 


		InitDefault();

	}


	void OnDespawned()
	{
		// Kills any pending fade so its OnComplete cannot despawn this item after it has been
		// reused.
		myRenderer.DOKill();

	}

	void InitDefault()
	{
		if (myTransform == null)
			myTransform = GetComponent<Transform>();

		if (myRig == null)
			myRig = GetComponent<Rigidbody2D>();

		if (myCollider == null)
			myCollider = GetComponent<BoxCollider2D>();

		if (myRenderer == null)
			myRenderer = myTransform.GetChild(0).GetComponent<SpriteRenderer>();


		if (isTutoGold)
		{
			if (GameManager.tutorialSteps == TutotialSteps.STEP_2)
			{

				if (EatThisImage == null)
					EatThisImage = this.transform.FindChild("EatThisImage");


				EatThisImage.gameObject.SetActive(true);

				// A marker despawned without SetOffEatMe still runs its loop from its last life.
				EatThisImage.DOKill();
				EatThisImage.localScale = Vector3.one;

				EatThisImage.DOScale(Vector3.one * 1.2f, 0.25f).SetLoops(-1, LoopType.Yoyo);
			}
		}



		myRenderer.color = Color.white;
		myRig.isKinematic = false;
		myCollider.enabled = true;
		// Eating stays off until a shoot call turns it on.
		canEat = false;
	
	}

	public void InitDelay(float offset)
	{
		durationDelayBonus = offset;
	}

	public void Shoot()
	{
		float ShootY = Random.Range(0f, 7f);
		float ShootX = 0f;
		if (GameManager.TutorialMode)
		{
			if (GameManager.tutorialSteps == TutotialSteps.STEP_2)
			{
				// Step 2 uses a fixed horizontal speed of -13 instead of a random one.
				ShootX = -13;
			}
			else
			{
				ShootX = Random.Range(-5f, -35f);
			}
		}
		else
		{
			ShootX = Random.Range(-5f, -35f);
		}

		Vector2 shootPosition = new Vector2(ShootX, ShootY);

		myRig.velocity = shootPosition;

		canEat = true;
	}


	public void SpiterShoot()
	{
		StartCoroutine(SpiterShootCoroutine());
	}

	IEnumerator SpiterShootCoroutine()
	{
		canEat = false;
		// The spitting layer is held for 0.15 seconds while the gem leaves, then the items layer is
		// set and canEat turned on.
		myTransform.gameObject.layer = Enums.LAYER_SPITING;

		float ShootY = Random.Range(10f, 20f);
		float ShootX = Random.Range(-3f, 3f);

		Vector2 shootPosition = new Vector2(ShootX, ShootY);

		myRig.velocity = shootPosition;

		yield return new WaitForSeconds(0.15f);

		myTransform.gameObject.layer = Enums.LAYER_ITEMS;
		canEat = true;
	}



	public void PlayerPick()
	{
		GameManager.Gold += Index;
		UIManager.Instance.SetGoldText();

		GameManager.SpawnTextMesh(0, transform.position, Index, Random.Range(-1f, 1f), Random.Range(0.5f, 1f));

		SoundManager.Instance.AudioShot(0, 1);
		EZ_Pooling.EZ_PoolManager.Despawn(myTransform);
	}

	public void HitGround()
	{
		float duration = defaultDelay + durationDelayBonus;
		myRenderer.DOFade(0f, durationTime).SetDelay(duration).OnComplete(() =>
														  {
															  EZ_Pooling.EZ_PoolManager.Despawn(myTransform);
														  });
	}


	void OnTriggerEnter2D(Collider2D coll)
	{
		int layerObj = coll.gameObject.layer;
		switch (layerObj)
		{
			case Enums.LAYER_GROUND:

				HitGround();

				break;
		}
	}

	public void SetOffEatMe()
	{
		// Stops the yoyo pulse started in InitDefault before hiding the marker.
		EatThisImage.DOKill();
		EatThisImage.gameObject.SetActive(false);
	}
}
