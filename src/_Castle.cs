/*
 * Enemy castle that takes damage, shows cracks and breaks apart. InitCastleStatsOnSpawn sets
 * MAX_HP (50 in the tutorial, else 30000), parents and layers the castle, and calls Init, which
 * takes starting HP from a stored ENEMY_HP value when one exists. Each OnHitted subtracts HP,
 * spawns gold, damage text and a particle, swaps the crack sprites by remaining HP and shakes the
 * castle. Below 1 HP, OnDead stops the game and flings the pieces, which were kept kinematic with
 * colliders off, as physics bodies before destroying the object.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;
using EZ_Pooling;

    public class _Castle : MonoBehaviour
    {
        public Transform HitTextPoint;
        public Transform HitParticlePoint;

        public Transform[] ShootPositions;

        public Rigidbody2D[] castlePieces;

        /// <summary>
        /// Rest position set on spawn; each hit snaps back here before shaking, so repeated shakes
        /// do not drift.
        /// </summary>
        Vector2 defaultPos = new Vector2();
        
        public TextMesh levelTextMesh;

        BoxCollider2D[] castlePiecesCollider;

        public float MAX_HP = 100000f;
        public ObscuredFloat Current_HP;
        
        [Header("Has correlation about Upgrade")]
        public int shootCount;
        public float shootSpeed;

        public Transform myTransform;
        Transform myBody;
        PolygonCollider2D myCollider;

        public bool IsAlive;

        public bool isGrowing;


        GameManager gameMng;

        public SpriteRenderer BrakePointFront;
        public SpriteRenderer BrakePointBack;

        public Sprite[] breakPerLevelSpritesFront;
        public Sprite[] breakPerLevelSpritesBack;


        void OnEnable()
        {
            if (myTransform == null)
            {
                myTransform = GetComponent<Transform>();
            }

           
            if(gameMng == null)
            {
                gameMng = GameObject.Find("GameManager").GetComponent<GameManager>();
            }


            // Shows the undamaged sprites and, through SetMyBreakPoint, fills
            // castlePiecesCollider, which AddForceOnDead relies on.
            SetMyBreakPoint(0);

        }

        public void Init()
        {
            isGrowing = false;

            // A stored ENEMY_HP value takes priority over MAX_HP.
            float startHP = ObscuredPrefs.HasKey("ENEMY_HP") ? ObscuredPrefs.GetFloat("ENEMY_HP") : MAX_HP;

            Current_HP = startHP;

            SetMyBreakPoint(ReturnBreakLevel(Current_HP));


            IsAlive = true;

            if(myCollider == null)
            {
                myCollider = GetComponent<PolygonCollider2D>();
            }

            myCollider.enabled = true;
        }

        public void InitCastleStatsOnSpawn(Transform parentObj, int level, Vector2 defaultpos, bool isTutorial)
        {
            // Must be set before Init, which falls back to MAX_HP for HP, and before
            // ReturnBreakLevel, which derives its crack thresholds from it.
            MAX_HP = isTutorial ? 50 : 30000;

            Init();

            myCollider.isTrigger = false;

            transform.SetParent(parentObj);

            gameObject.layer = LayerMask.NameToLayer("AttackableEnemy");

            gameObject.name = "ENEMY CASTLE";


            defaultPos = defaultpos;

            UIManager.Instance.SetCastleGageProcess(false);
        }

        public void OnHitted(float DMG)
        {
            SoundManager.Instance.AudioShot(2, 1f);


            gameMng.SpawnGold(ShootPositions[Random.Range(0, ShootPositions.Length)].transform.position);




            Current_HP = Current_HP - DMG;


            // Kills the running shake and restores the rest position so the new shake starts from
            // it.
            myTransform.DOKill(false);

            myTransform.position = defaultPos;



            //ShowHittedText
            Vector2 HittedPoint = new Vector2((HitTextPoint.transform.localPosition.x), (HitTextPoint.transform.localPosition.y));

            GameManager.SpawnTextMesh
            (1, transform.position, Mathf.RoundToInt(DMG), HittedPoint.x, HittedPoint.y);

            // Integer Random.Range excludes the upper bound, so one of the first three hit
            // particles is chosen.
            EZ_PoolManager.Spawn(GameManager.Instance.hittedParticleTransform[Random.Range(0, 3)], HitParticlePoint.transform.position, Quaternion.identity);



            SetMyBreakPoint(ReturnBreakLevel(Current_HP));

            gameMng.AddCastleHitCount();

            if (!isGrowing)
            {
                myTransform.DOShakePosition(1, 0.1f, 10, 90, false, false);
            }


            // Any HP below 1 counts as dead, so a remainder such as 0.4 still ends the fight.
            if (Current_HP < 1)
            {
                OnDead();
            }
        
            UIManager.Instance.SetCastleGageProcess(false);
        }

        void OnDead()
        {
            
            myTransform.DOKill(false);

            IsAlive = false;

            GameManager.GameStarted = false;
            
            myCollider.enabled = false;
            levelTextMesh.text = string.Empty;

            StartCoroutine("AddForceOnDead");

            GameManager.OnGameFinished.Invoke();
        }

        /// <summary>
        /// Keeps every piece kinematic with its collider off, so intact pieces neither fall nor
        /// collide. It runs on every sprite change.
        /// </summary>
        public void SetDefaultCastlePieces()
        {
            castlePiecesCollider = new BoxCollider2D[castlePieces.Length];

            for(int i = 0; i < castlePieces.Length; i++)
            {
                castlePieces[i].bodyType = RigidbodyType2D.Kinematic;

                castlePiecesCollider[i] = castlePieces[i].gameObject.GetComponent<BoxCollider2D>();

                if(castlePiecesCollider[i].enabled)
                {
                    castlePiecesCollider[i].enabled = false;
                }
            }
        }


        /// <summary>
        /// Enables each piece's collider, switches it to dynamic and gives it a random impulse with
        /// negative x and upward y plus spin. The castle is destroyed after 5 seconds.
        /// </summary>
        IEnumerator AddForceOnDead()
        {
            myCollider.enabled = false;

            for (int i = 0; i<castlePieces.Length; i++)
            {
                castlePiecesCollider[i].enabled = true;

                castlePieces[i].bodyType = RigidbodyType2D.Dynamic;

                float x = Random.Range(-1f, -15f);
                float y = Random.Range(2f, 10f);

                castlePieces[i].AddForce(new Vector2(x, y), ForceMode2D.Impulse);
                castlePieces[i].AddTorque(Random.Range(1f, 180f));
                
            }

            yield return new WaitForSeconds(5);

            Destroy(this.gameObject);
        }

        public void SetMyBreakPoint(int index)
        {
            BrakePointFront.sprite = breakPerLevelSpritesFront[index];
            BrakePointBack.sprite = breakPerLevelSpritesBack[index];

            SetDefaultCastlePieces();
        }


        /// <summary>
        /// Maps HP to a crack level from 0 (over seven slices) to 7 (one slice or less), where a
        /// slice is MAX_HP divided by the sprite count. With 30000 HP and 8 sprites, a slice is
        /// 3750, so 5000 HP lands in the second slice and returns 6.
        /// </summary>
        int ReturnBreakLevel(float currentHP)
        {
            float offset = MAX_HP / breakPerLevelSpritesFront.Length;

            if(currentHP <= offset * 1)
            {
                return 7;
            }

            if(currentHP > offset * 1 && currentHP <= offset * 2)
            {
                return 6;
            }

            if (currentHP > offset * 2 && currentHP <= offset * 3)
            {
                return 5;
            }

            if (currentHP > offset * 3 && currentHP <= offset * 4)
            {
                return 4;
            }

            if (currentHP > offset * 4 && currentHP <= offset * 5)
            {
                return 3;
            }

            if (currentHP > offset * 5 && currentHP <= offset * 6)
            {
                return 2;
            }

            if (currentHP > offset * 6 && currentHP <= offset * 7)
            {
                return 1;
            }

            if (currentHP > offset * 7)
            {
                return 0;
            }


            return 0;
        }

    }
