/*
 * Runs the player hero: movement, attack cooldown, animation choice, equipment and trigger
 * reactions. OnEnable looks up the body, managers and components, subscribes OnUpgradeHero to
 * GameManager.OnPlayerUpgrade and records the starting x scale. InitHero and OnUpgradeHero rebuild
 * speed, damage and equipment from GameManager's static values. FixedUpdate counts down the attack
 * cooldown and feeds the rigidbody's speed to the animator, while Move, Attack and
 * FinishedCallback choose animations through SetAnimation. The SetCarFrame methods bob the body,
 * weapon and hat between a saved position and one slightly lower.
 */
using UnityEngine;
public class _PlayerHero : MonoBehaviour {

    public CurrentPlayerAnimation currentAnimation;

    [HideInInspector]   public Animator ani;

    public float Speed;
    /// <summary>
    /// Base speed; CurrentSpeed is this value plus 0.05 per speed level.
    /// </summary>
    private float defaultSpeed = 3.5f;
    public int Damage = 1;      private int defaultDamage = 1;
    public bool attackable = true;

    public bool isAlive;
    public float CurrentSpeed;
    public float CurrentDamage;

    float defaultScaleX;
    
    PlayerAttackPosition attackPosition;

    [Header("About Attackable")]
    public bool collWithEnemy;          private float Default_AttackSpeed = 1f, attackCurrentTime = 1;
	float defaultCurrentTime = 0.5f;

    public bool isCollWithHome;

    Transform myTransform,          BodyTransform;
    SpriteRenderer myRenderer;
    Rigidbody2D myRig;

    ParticleManager particleManager;

    GameManager gameManager;

    SetPlayerWeaponAtFrame myEquipState;
    // 캐릭터 무기

	public Transform WeaponHead, HatHead;

    public Transform[] myWeapons;
    // 캐릭터 탈 것
    public Transform[] myCars;
    // 캐릭터 모자들
    public Transform[] myHats;

    public Vector2[] CarAtFramePos;

    public Vector3 savedBodyTransform, savedWeaponTransform, savedHatTransform;

    bool hasCar, hasHat;

    void OnEnable(){

        // The lookups must run first, because defaultScaleX reads myTransform, which
        // FindObjectOnStart assigns.
        FindObjectOnStart();
        
        // Paired with the unsubscribe in OnDisable, so each enable adds one handler and each
        // disable removes it.
        GameManager.OnPlayerUpgrade += OnUpgradeHero;

        defaultScaleX = myTransform.localScale.x;

		// Starting the timer at 0.5 means the first FixedUpdate clears attackable even if it was
		// true, so a newly enabled hero waits half a second before its first hit.
		attackCurrentTime = defaultCurrentTime;
    }

    void FixedUpdate(){
        if(!isAlive){
            return;
        }

        if(!attackable){

            attackCurrentTime -= Time.deltaTime * Default_AttackSpeed;
    
        }

        // attackable is recomputed from the timer at every physics step, so setting it to true
        // elsewhere holds only until the next step, unless the timer is already below zero.
        attackable = attackCurrentTime < 0f;

        ani.SetFloat("velocity", myRig.velocity.magnitude);
        // True when an enemy's collider overlaps a 0.1 radius around the hero; the hero's own
        // colliders are on other layers.
        collWithEnemy = Physics2D.OverlapCircle(transform.position, 0.1f, 1 << Enums.LAYER_ENEMY);
        
        
    }

    void OnDisable(){

         GameManager.OnPlayerUpgrade -= OnUpgradeHero;
    }

    public void InitHero(){
		// Each speed level adds 0.05: level 10 gives 0.5, so CurrentSpeed becomes 3.5 + 0.5 = 4.
		Speed = SettingSpeed((int)GameManager.PLAYER_SPEED);
        CurrentSpeed = defaultSpeed + Speed;
        // Damage is 1 plus the power level cast to int; CurrentDamage copies it as a float.
        Damage = defaultDamage + (int)GameManager.PLAYER_POWER;
        CurrentDamage = Damage;

		attackable = true;

        if(!BodyTransform.gameObject.activeInHierarchy){
            
            BodyTransform.gameObject.SetActive(true);
        }

        if(!isAlive){
            isAlive = true;
        }
        // The car is set before the weapon and hat. SetMyCar moves the body, saves its position
        // and calls SetAnimation("Idle").
        SetMyCar(GameManager.mySpeedType);
        SetMyWeapon(GameManager.myWeaponType);
        SetMyHat((int)GameManager.CurrentHatIndex);
    }

    /// <summary>
    /// Does the same recalculation as InitHero, but without resetting attackable, the body's active
    /// state or isAlive. It runs whenever GameManager raises OnPlayerUpgrade.
    /// </summary>
    public void OnUpgradeHero(){
		Speed = SettingSpeed((int)GameManager.PLAYER_SPEED);
        CurrentSpeed = defaultSpeed + Speed;
        Damage = defaultDamage + (int)GameManager.PLAYER_POWER;
        CurrentDamage = Damage;
        SetMyCar(GameManager.mySpeedType);
        SetMyWeapon(GameManager.myWeaponType);
        SetMyHat((int)GameManager.CurrentHatIndex);
    }

    void OnTriggerEnter2D(Collider2D coll){

        if(!isAlive){
            return;
        }

        int layerObj = coll.gameObject.layer;
        switch (layerObj) {

            // Entering the home zone shows the shop button and sets isCollWithHome; in tutorial
            // step 3 it also calls SetTutorialAnimation(3).
            case Enums.LAYER_SAFEZONE:// 플레이어 집

            if(GameManager.TutorialMode && GameManager.tutorialSteps == TutotialSteps.STEP_3){
                    // 튜토리얼 모드가 활성화 되어있는 경우 
                    // 마지막 과정이라면 3번 집에 도착하면 과정을 끝낸다.
                    UIManager.Instance.SetTutorialAnimation(3);
                    Debug.Log("TUTORIAL STEP IS NEXT LV.3____2 low");

                     UIManager.Instance.SetShopButton(true);
                }



				UIManager.Instance.SetShopButton(true);
				isCollWithHome = true;

                break;
            case Enums.LAYER_ITEMS:  // 아이템

                // In tutorial step 2, touching an item advances the tutorial to step 3 before the
                // item is picked up.
                if(GameManager.TutorialMode && GameManager.tutorialSteps == TutotialSteps.STEP_2){
                    // 튜토리얼 모드가 활성화 되어있는 경우 
                    // 무기를 먹으면 튜토리얼 과정이 진행된다.
                    gameManager.SetOffEatMe();
                    GameManager.tutorialSteps = TutotialSteps.STEP_3;
                    UIManager.Instance.SetTutorialAnimation(2);

                    Debug.Log("TUTORIAL STEP IS NEXT LV.3");
                }

                // Objects on the item layer must carry an Items component; the item is picked up
                // only when canEat is true.
                Items _itemObj = coll.gameObject.GetComponent<Items>();
                if(_itemObj.canEat){
                    _itemObj.PlayerPick();
                    
                }

                break;
        }
    }

    void OnTriggerExit2D(Collider2D coll){

        if(!isAlive){
            return;
        }
        int layerObj = coll.gameObject.layer;
        switch (layerObj) {

            case Enums.LAYER_SAFEZONE:// 플레이어 집
				// Leaving the home zone always hides the shop button.
				UIManager.Instance.SetShopButton(false);
				if(isCollWithHome){
					isCollWithHome = false;
				}
                break;
        }
    }

    public void Move(bool moveRight){

        // During an attack the animation is left alone so the swing is not cut short. Otherwise
        // the hero plays Run on foot and Idle on any vehicle, and SetAnimation freezes Idle at
        // speed 0.
        if(currentAnimation != CurrentPlayerAnimation.Attack){
			bool onFoot = GameManager.mySpeedType == SpeedType.DEFAULT;
            SetAnimation(onFoot ? "Run" : "Idle");
        }

		// Flips the hero by the sign of the x scale, keeping the size recorded in OnEnable.
		transform.localScale = new Vector2(moveRight ? defaultScaleX : -defaultScaleX, myTransform.localScale.y);

		Vector2 moveDir = new Vector2(moveRight ? CurrentSpeed : -CurrentSpeed, 0f);

        // Below the target speed in the move direction, the velocity is set outright, which also
        // zeroes y. Above the target, the velocity is eased back by 0.15 per call, for example
        // from 5 to 4.85 when CurrentSpeed is 4.
        if(moveRight){
            if(myRig.velocity.x < CurrentSpeed){
                myRig.velocity = moveDir;
            }else if(myRig.velocity.x > CurrentSpeed){
                myRig.velocity += new Vector2(-0.15f, 0f);
            }
        }else{
            if(myRig.velocity.x > -CurrentSpeed){
                myRig.velocity = moveDir;
            }else if(myRig.velocity.x < -CurrentSpeed){
				myRig.velocity += new Vector2(0.15f, 0f);
            }
        }
    }

    public void Attack(_Castle obj, float DMG){
        
        // The first hit moves the tutorial on to STEP_2.
        if(GameManager.TutorialMode && GameManager.tutorialSteps == TutotialSteps.STEP_1 ){
            // 튜토리얼 모드가 활성화 되어있는 경우 
            // 공격하는 경우 다음 과정 LV.2로 수행
            GameManager.tutorialSteps = TutotialSteps.STEP_2;
            UIManager.Instance.SetTutorialAnimation(1);
            
            Debug.Log("TUTORIAL STEP IS NEXT LV.2");


        }

        // Damage is applied before the animation and hit effect; the effect is placed at
        // gameManager.currentEnemyCastle, not at obj.
        obj.OnHitted (DMG);

        SetAnimation("Attack");
        particleManager.OnHitCastle(gameManager.currentEnemyCastle.transform.position);

        // Starts the cooldown that FixedUpdate counts down.
        attackable = false;
        attackCurrentTime = defaultCurrentTime;
    }

	float SettingSpeed(int levelCount){
		return (0.05f * levelCount);
    }

    /// <summary>
    /// Above a speed of 0.1 the hero keeps running on foot, or idles on a vehicle; otherwise it
    /// idles.
    /// </summary>
    public void FinishedCallback(){
        bool onFoot = GameManager.mySpeedType == SpeedType.DEFAULT;
        if(myRig.velocity.magnitude > 0.1f){
            SetAnimation(onFoot ? "Run" : "Idle");
        }else{
            SetAnimation("Idle");
        }
    }

    public void SetAnimation(string name){

        // While the hat index equals GOLD_LIZARDINDEX, the GOLD_ prefixed states are used, and
        // they get the same speeds as the plain ones.
        string goldPrefix = (int)GameManager.CurrentHatIndex == Enums.GOLD_LIZARDINDEX ? "GOLD_" : string.Empty;

        string aniName = goldPrefix + name;

        // Names outside the six cases still play, with the animator speed left unchanged.
        switch(aniName){
            case "Idle":
                            ani.speed = 0;
                            currentAnimation = CurrentPlayerAnimation.Idle;
                break;
            case "Run":
                // Run speed is half of CurrentSpeed, capped at 2: a CurrentSpeed of 3.5 gives
                // 1.75, and any CurrentSpeed of 4 or more gives 2.
                float calcSpeed = (CurrentSpeed / 2);

                float finalSpeed = calcSpeed > 2f ? 2f : calcSpeed;

                ani.speed = finalSpeed;
                currentAnimation = CurrentPlayerAnimation.Run;

                break;

            case "Attack":
                // Attack playback uses Default_AttackSpeed capped at 5, which is 1 by default.
                float fixedAttackSpeed = Default_AttackSpeed > 5f ? 5f : Default_AttackSpeed;

                ani.speed = fixedAttackSpeed;
                currentAnimation = CurrentPlayerAnimation.Attack;
                break;
            
            case "GOLD_Idle":
                            ani.speed = 0;
                            currentAnimation = CurrentPlayerAnimation.Idle;
                break;
            case "GOLD_Run":
                float calcSpeed2 = (CurrentSpeed / 2);

                float finalSpeed2 = calcSpeed2 > 2f ? 2f : calcSpeed2;

                ani.speed = finalSpeed2;
                currentAnimation = CurrentPlayerAnimation.Run;

                break;

            case "GOLD_Attack":
                float fixedAttackSpeed2 = Default_AttackSpeed > 5f ? 5f : Default_AttackSpeed;

                ani.speed = fixedAttackSpeed2;
                currentAnimation = CurrentPlayerAnimation.Attack;
                break;
        }

        ani.Play(aniName);


    }

    #region SET FIELD VALUE
    void FindObjectOnStart(){

        if(BodyTransform == null){
            // Lookups go by name, so the hero needs children named Player_Body and AttackPosition,
            // and the scene needs objects named GameManager and ParticleManager.
            BodyTransform = transform.FindChild("Player_Body").transform;
        }

        // The body is reset to the origin on every enable, before SetMyCar places it.
        BodyTransform.transform.localPosition = Vector3.zero;
        
        if(gameManager == null){
            gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        }

        if(particleManager == null){
            particleManager = GameObject.Find("ParticleManager").GetComponent<ParticleManager>();
        }

        if(myRig == null){
            myRig = GetComponent<Rigidbody2D>();
        }

        if(myRenderer == null){
            myRenderer = BodyTransform.GetComponent<SpriteRenderer>();
        }
        if(ani == null){
            ani = BodyTransform.GetComponent<Animator>();
        }
        if(myTransform == null){
            myTransform = GetComponent<Transform>();
        }
        if(attackPosition == null){
            attackPosition = myTransform.FindChild("AttackPosition").GetComponent<PlayerAttackPosition>();
        }

        if(myEquipState == null){
            myEquipState = BodyTransform.GetComponent<SetPlayerWeaponAtFrame>();
        }
    }

	public void SetMyWeapon(WeaponType type){
		int index = (int)type;
        for (int i = 0; i < myWeapons.Length; i++) {
            // Only the weapon whose index equals the enum value stays active; an out-of-range
            // value hides all of them.
            myWeapons[i].gameObject.SetActive( i == index? true : false );
			
        }
        // The idle pose is applied before WeaponHead's position is saved, so the saved point is
        // the idle one that SetCarFrame1 and SetCarFrame2 use.
        myEquipState.SetIdle();
        savedWeaponTransform = WeaponHead.localPosition;
    }

    public void SetMyCar(SpeedType type){
		// CarAtFramePos needs an entry for every SpeedType value, because the body offset is read
		// from it by the enum's integer value.
		hasCar = type == SpeedType.DEFAULT ? false : true;
        BodyTransform.transform.localPosition = new Vector3(CarAtFramePos[(int)type].x, CarAtFramePos[(int)type].y, 0);
        savedBodyTransform = BodyTransform.localPosition;

        SetAnimation("Idle");
        int index = (int)type;
        for (int i = 0; i < myCars.Length; i++) {
            myCars[i].gameObject.SetActive( i == index ? true : false );
			
        }

    }

	
    public void SetMyHat(int index){
		// Index 0 counts as no hat, so the hat bob is skipped, but the hat object at index 0 is
		// still the one left active.
		hasHat = index > 0 ? true : false;
        savedHatTransform = HatHead.localPosition;
        for (int i = 0; i < myHats.Length; i++) {
            myHats[i].gameObject.SetActive( i == index ? true : false );
        }

    }

    public void SetCarFrame1(){
        // Frame 1 restores the saved body height and, when a car or hat is present, the saved y of
        // the weapon and hat.
        if(BodyTransform.localPosition != savedBodyTransform){
            BodyTransform.transform.localPosition = savedBodyTransform;
        }
		if(hasCar){
			
			WeaponHead.localPosition = new Vector3(WeaponHead.localPosition.x, savedWeaponTransform.y, 0);
		}
		if(hasHat){
			HatHead.localPosition = new Vector3(HatHead.localPosition.x, savedHatTransform.y, 0);
		}
    }

    public void SetCarFrame2(){
        
        // Frame 2 lowers the body, and the weapon when a car is present, by 0.125 from their saved
        // heights, and lowers the hat by 0.0475.
        Vector3 calcPos = new Vector3(savedBodyTransform.x, savedBodyTransform.y - 0.125f, 0f); 


        if(BodyTransform.localPosition !=  calcPos){
            BodyTransform.transform.localPosition = calcPos;
        }
		if(hasCar){
			
			WeaponHead.localPosition = new Vector3(WeaponHead.localPosition.x, savedWeaponTransform.y - 0.125f, 0);
		}

		if(hasHat){
			HatHead.localPosition = new Vector3(HatHead.localPosition.x, savedHatTransform.y - 0.0475f , 0);
		}
    }
    #endregion

}
