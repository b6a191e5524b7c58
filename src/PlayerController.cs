/*
 * Turns pointer input into movement of the scene's Player_Hero. Holding the pointer right of
 * screen centre moves the hero right, holding it left moves it left, and releasing stops it. The
 * hero and its Rigidbody2D are only looked up when GameManager raises OnStartGame, which this
 * component listens to while enabled, so Update does nothing before the first start. OnDragging
 * and OnRealease toggle isTagging, which suspends movement input while set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 플레이어 컨트롤러
/// </summary>
public class PlayerController : MonoBehaviour {

    public static float savedFlagPointX = 0;

    _PlayerHero playerObj;
    Rigidbody2D myRig;

    public GameObject NotificationText;

    Camera UICam;

    public bool isTagging;

    void OnEnable(){

        GameManager.OnStartGame += OnPlayerStartGame;

        if(UICam == null){
        UICam = GameObject.Find("UI Camera").GetComponent<Camera>();

        }
    }

    void OnDisable(){
         GameManager.OnStartGame -= OnPlayerStartGame;
    }

    // Update is called once per frame
    void Update () {

        if(playerObj == null){
            return;
        }
         if(!playerObj.isAlive || Time.timeScale == 0){
            return;
        }

        // Before the game starts, the hero is held still by zeroing its velocity every frame.
        if(!GameManager.GameStarted){
            myRig.velocity = Vector2.zero;
            return;
        }

    
        // Only a touch's Began phase over a UI element is filtered, so just that frame is skipped.
        if(Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
         {
              if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
              {
                return;
              }
             
        }          

        if(isTagging){
            return;
        }

        // Example: on a 1080-pixel-wide screen, a pointer at x = 600 is past 540, so the hero
        // moves right.
        bool moveRight = Input.mousePosition.x > (Screen.width / 2) ? true : false;

        // On the press frame only the animation changes: Run at the default speed type, otherwise
        // Idle. Move runs on later held frames, and release sets Idle and stops the body.
        if(Input.GetMouseButtonDown(0)){
            playerObj.SetAnimation( GameManager.mySpeedType == SpeedType.DEFAULT ? "Run" : "Idle"  );
        }else if(Input.GetMouseButton(0)){
            playerObj.Move(moveRight);
        }else if(Input.GetMouseButtonUp(0)){
            playerObj.SetAnimation("Idle");
            myRig.velocity = Vector2.zero;
        }

    }

    /// <summary>
    /// The lookup and InitHero run only on the first start; later starts reuse the cached hero.
    /// </summary>
    void OnPlayerStartGame(){
        if(playerObj == null){
            playerObj = GameObject.Find("Player_Hero").GetComponent<_PlayerHero>();
            playerObj.InitHero();
        }
        if(myRig == null){
            myRig = playerObj.GetComponent<Rigidbody2D>();
        }
    }

    public void OnDragging(){
        isTagging = true;
    }

    public void OnRealease(){
        isTagging = false;
    }
}
