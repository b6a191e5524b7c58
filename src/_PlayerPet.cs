/*
 * Drives a pet whose behaviour is chosen by myPetType. Picker patrols between two x bounds and
 * collects items it touches. Attacker pushes right and hits enemy castles on a cooldown. Spiter
 * patrols and sometimes spawns coins. Keeper only cycles idle animations. OnSpawned caches
 * components and scene managers, and InitPet must run after it, because it uses those references
 * and starts the behaviour coroutine. Speed and damage come from GameManager's pet power values,
 * and every coroutine acts only while GameManager.GameStarted is true.
 */
using UnityEngine;
using System.Collections;

public class _PlayerPet : MonoBehaviour {

    public PetType myPetType;

    private float defaultSpeed = 2f;
    public float Speed;
    public float CurrentSpeed;

    /// <summary>
    /// These are patrol bounds in world x; PickerMove turns the pet around once it passes either
    /// one.
    /// </summary>
    float minLeftPos = -9f;
    float maxRightPos = 9f;

    float defaultScaleX;

    Vector2 defaultSize = Vector2.one;
    Animator ani;

    Transform myBody;
    PolygonCollider2D myCollider;
    _PlayerHero playerHero;
    Transform myTransform;
    Rigidbody2D myRig;

    ParticleManager particleManager;

    SpriteRenderer myRender;

    GameManager gameManager;

    bool taggedRight;

    float Damage;
    /// <summary>
    /// attackable starts true, but the Attacker coroutine's first tick recomputes it from
    /// attackCurrentTime &lt; 0. With the starting value of 1, the first hit waits about a second,
    /// and each later one waits Default_AttackSpeed (1.9 s).
    /// </summary>
    public bool attackable = true;private float Default_AttackSpeed = 1.9f, attackCurrentTime = 1;

    int spiterPercentage;

    IEnumerator myCoroutine;

    bool isAttaking;

    bool pickerAniStats;
    PickerAniStats myAni;

    public bool collWithEnemy; 
    void OnSpawned(){

		if(gameManager == null){
			gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		}

		if(particleManager == null){
			particleManager = GameObject.Find("ParticleManager").GetComponent<ParticleManager>();
		}

		if(myRig == null){
			myRig = GetComponent<Rigidbody2D>();
		}

		if(myTransform == null){
			myTransform = GetComponent<Transform>();
		}

		if(myCollider == null){
			myCollider = GetComponent<PolygonCollider2D>();
		}

        if(myRender == null){
            myRender = myTransform.FindChild("PetBody").GetComponent<SpriteRenderer>();
        }

        if(ani == null){
            ani = myRender.transform.GetComponent<Animator>();
        }

		myRig.velocity = Vector2.zero;
    }
	void OnDespawned(){
		StopCoroutine("PickerCoroutine");
	}
    void OnTriggerEnter2D(Collider2D coll){
        if(myPetType != PetType.Picker){
            return;
        }
        int layerObj = coll.gameObject.layer;
        switch (layerObj) {

            case Enums.LAYER_ITEMS:  // 아이템

             

                Items _itemObj = coll.gameObject.GetComponent<Items>();
                // Only items flagged canEat are picked up.
                if(_itemObj.canEat){
                    _itemObj.PlayerPick();
                    
                }

                break;
        }
    }

    IEnumerator PickerCoroutine(){
        while(true){
            if(GameManager.GameStarted){
                PickerMove();
            }
            yield return null;
        }
    }
    
    IEnumerator AttackerCoroutine(){
        while(true){
            if(GameManager.GameStarted){
				
                if(!attackable){

                    attackCurrentTime -= Time.deltaTime * 1f;

                }

                // Example: after a hit sets the timer to 1.9, it drops by deltaTime each frame,
                // and attackable turns true on the first frame it goes below zero.
                attackable = attackCurrentTime < 0f;

                AttackerMove();
            }
            yield return null;
        }
    }

    IEnumerator SpiterCoroutine(){
        float spiterCountCool = 1f;
        WaitForSeconds delay = new WaitForSeconds(1);
        while(true){
			
            if(GameManager.GameStarted){

                // After one second of game time the pet rolls Random.Range(0,5), which gives 0 to
                // 4, and spawns a coin on 0, about one roll in five. It then waits another second
                // without calling PickerMove, so rolls come about every two seconds.
                if(spiterCountCool > 0){
                    spiterCountCool -= Time.deltaTime * 1f;
                }else{
                    int ran = UnityEngine.Random.Range(0,5);
                    if(ran == 0){// 1/5 확률로 나온다.
                        gameManager.SpawnSpiterCoin(transform.position, (int)GameManager.PET_SPITER_POWER);
                    }

                    spiterCountCool = 1f;
                    yield return delay;
                }
                PickerMove();
                
            }
            yield return null;
        }
    }

    IEnumerator KeeperCoroutine(){
        WaitForSeconds waitsec = new WaitForSeconds(1f);

        while(true){
            if(GameManager.GameStarted){

                // Range(0,10) gives 0 to 9, so Idle1 plays about one time in ten, with a new pick
                // each second.
                int ran = UnityEngine.Random.Range(0,10);


                if(ran == 0 ){// 1/10 확률로 묵찌빠 모션을 취한다.
                    
                    ani.Play("Pet_Keeper_Idle1");
                }else{

                    ani.Play("Pet_Keeper_Idle2");
                }

                yield return waitsec;

            }
            yield return null;
        }
    }

    public void InitPet(int index){

        // Move flips facing by negating localScale.x, so the scale is reset here and defaultScaleX
        // comes out as 1.
        transform.localScale = defaultSize;

        defaultScaleX = transform.localScale.x;

        myRender.color = Color.white;
        myCollider.enabled = true;
        myRig.isKinematic = false;

        taggedRight = false;

        switch (myPetType) {
            case PetType.Picker:
                // Picker speed is the power level times a random factor between 0.9 and 1.1. A
                // power of 0 gives speed 0, which selects the idle animation.
                CurrentSpeed = SettingSpeed((int)GameManager.PET_PICKER_POWER);
                myCoroutine = PickerCoroutine();

                if(CurrentSpeed == 0f){
                    myAni = PickerAniStats.Idle;
                    ani.Play("Pet_Picker_Idle");
                }else{
                    myAni = PickerAniStats.Walking;
                    ani.Play("Pet_Picker_Walk");
                }
                
                break;
            case PetType.Attacker:
                // The power is cast to int before adding 1, so a power of 2 gives damage 3.
                Damage =  1f + (int)GameManager.PET_ATTACKER_POWER;
                CurrentSpeed = defaultSpeed;
                myCoroutine = AttackerCoroutine();
                break;
            case PetType.Spiter:
                CurrentSpeed = defaultSpeed;
                myCoroutine = SpiterCoroutine();
                break;
            // Keeper gets no speed and never calls Move.
            case PetType.Keeper:
                myCoroutine = KeeperCoroutine();
                break;

        }

        StartCoroutine(myCoroutine);
    }

    public void Attack(_Castle obj, float DMG){
        
        ani.Play("Pet_Attaker_Attack");

        obj.OnHitted (DMG);

        // The hit effect is placed at gameManager's current enemy castle, not at obj.
        particleManager.OnHitCastle(gameManager.currentEnemyCastle.transform.position);

        attackable = false;
        // This restarts the cooldown that AttackerCoroutine counts down.
        attackCurrentTime = Default_AttackSpeed;
    }

    float SettingSpeed(int levelCount){
        // Example: level 3 with a roll of 0.05 gives 3.15.
        float calcSpeed = (1 + UnityEngine.Random.Range(-0.1f, 0.1f)) * levelCount;
		return calcSpeed;        
    }

    public void PickerMove(){
        // taggedRight means the pet passed the right bound and is heading left; it turns right
        // again once x drops below -9.
        if(taggedRight){
            Move(false);
            if(transform.position.x < minLeftPos){
                taggedRight = false;
            }
        }else{
            Move(true);
            if(transform.position.x > maxRightPos){
                taggedRight = true;
            }

        }
    }


    // 공격 캐릭 패트롤
    public void AttackerMove(){

        Move(true);

    }

    /// <summary>
    /// Collision contacts fire every physics step while touching, so the attackable cooldown is
    /// what spaces out hits.
    /// </summary>
    public void OnCollisionStay2D(Collision2D coll){

        if(myPetType != PetType.Attacker){
            return;
        }

        int layerObj = coll.gameObject.layer;
        switch (layerObj) {
            case Enums.LAYER_ENEMY:

                if(attackable){
                    Attack(coll.gameObject.GetComponent<_Castle>(), Damage);
                }
                
                break;
        }
    }

    public void AttackPetMove(){
        transform.localScale = new Vector2(defaultScaleX , myTransform.localScale.y);

		Vector2 moveDir = new Vector2(CurrentSpeed, 0f);

        // While x velocity is below CurrentSpeed, a full CurrentSpeed is added, so velocity can
        // approach twice CurrentSpeed; the pet always faces right.
        if(myRig.velocity.x < CurrentSpeed ){
            myRig.velocity += moveDir;
        }
    }

    public void Move(bool moveRight){
        transform.localScale = new Vector2(moveRight ? defaultScaleX : -defaultScaleX, myTransform.localScale.y);

        Vector2 moveDir = new Vector2(moveRight ? CurrentSpeed: -CurrentSpeed, 0f);

        // Below target speed, velocity is replaced outright, which also zeroes the vertical part.
        // Above it, velocity eases back by 0.15 per call. Example: moving right at speed 2 with x
        // velocity 2.6 gives 2.45 on the next call.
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

	/// <summary>
	/// Re-reads power values without restarting coroutines, and the Picker is switched to the walk
	/// animation whatever its new speed.
	/// </summary>
	public void ResetPetStats () {
        switch (myPetType) {
            case PetType.Picker:
                CurrentSpeed = SettingSpeed((int)GameManager.PET_PICKER_POWER);
                if(myAni != PickerAniStats.Walking){
                    myAni = PickerAniStats.Walking;
                    ani.Play("Pet_Picker_Walk");
                }
                break;
            case PetType.Attacker:
                Damage =  1f + (int)GameManager.PET_ATTACKER_POWER;
                CurrentSpeed = defaultSpeed;
                break;
            case PetType.Spiter:
                CurrentSpeed = defaultSpeed;
                break;
            case PetType.Keeper:
                break;

        }
	}
}
