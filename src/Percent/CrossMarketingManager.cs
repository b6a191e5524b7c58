/*
 * Runs the cross-marketing popup as a singleton placed under a canvas root. Awake adds a data
 * loader, texture loader and click reporter, then requests marketing data; on success the textures
 * are loaded, and on either failure the module destroys itself. A call to show that comes before
 * the textures are ready only records the scene level, and onTextureLoad shows the popup later if
 * the scene is unchanged. A PlayerPrefs countdown decides in which session showing is first
 * allowed. Each image click opens a store URL and reports the click.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Percent
{
	public class CrossMarketingManager : MonoBehaviour 
	{
		[Header("I I I %")]
		[Space(-10)]
		[Header("Cross Marketing v1.0.4")]
		[Space(10)]		
		public Mode mode;
		
		[Tooltip("enable info log")]
		public bool debug = true;
		[HideInInspector]
		public bool isShowing = false;
		[HideInInspector]
		public UnityAction onShow;
		[HideInInspector]
		public UnityAction onClose;
		[HideInInspector]
		public UnityAction onDestroy;

		[HideInInspector]
		public UnityAction onLoadDataSuccess;
		[HideInInspector]
		public UnityAction onLoadDataFail;

		[Tooltip("animation will be play even if TimeScale is zero")]
		public bool ignoreTimeScale = true;

		private bool isTextureLoad = false;
		private bool isHideCall = false;
		private AnimationManager animManager;
		private MarketingDataLoader marketingDataLoader;
		private TextureLoader textureLoader;
		private ClickReporter clickReporter;

		private ViewManager viewManager;

		//Hiddens
		private int id = 1;
		/// <summary>
		/// A value of -1 means show has not been called; otherwise it holds the level that was
		/// current at that call.
		/// </summary>
		private int levelOfCallShow = -1;
		/// <summary>
		/// Starts at -2 and changes only in OnLevelWasLoaded, so a show before any level load
		/// records -2, which still counts as called and still matches.
		/// </summary>
		private int currentLevel = -2;
		private int cacheFrameRate = 60;

		/// <summary>
		/// Cleared when the show animation is skipped for low FPS, so hide also jumps to its end
		/// and OnDestroy leaves targetFrameRate alone.
		/// </summary>
		private bool animationMode = true;
		private const int VALUE_ANIMATION_REQUIRED_FPS = 50;

		private const int VALUE_SHOW_POPUP_AFTER_RETENSION = 2;
		private const string PREF_SHOW_POPUP_AFTER_RETENSION = "ShowAfterRetension";
		private static bool didShowed = false;

		//Singleton
		private static CrossMarketingManager instance = null;
		public static CrossMarketingManager Instance
		{
			get
			{
				if (instance == null)
				{
					CrossMarketingManager found = FindObjectOfType (typeof(CrossMarketingManager)) as CrossMarketingManager;
					
					if(found != null)
						instance = found;
					
					if (instance == null)
					{
						GameObject managerObject = new GameObject();
						managerObject.name = "@PercentCrossMarketing";
						instance = managerObject.AddComponent(typeof(CrossMarketingManager)) as CrossMarketingManager;
					}
				}
				
				return instance;
			}
			
		}
		public static bool DidShowed
		{
			get
			{
				return didShowed;
			}
		}
		
		public void show()
		{
			// When showing is not yet allowed, this returns before recording the level, so a later
			// texture load won't show the popup either.
			if (!isRetensionEnoughToShow ()) {
				return;
			}
			
			levelOfCallShow = currentLevel;

			// Before the textures are ready only the level is kept, and onTextureLoad calls show
			// again.
			if (!isTextureLoad)
				return;

			viewManager.showTexture ();
			playShowAnimation ();
			didShowed = true;
			isShowing = true;

			if (onShow != null)
				onShow ();
			
		}

		private bool isRetensionEnoughToShow()
		{
			// The key is seeded with 2 and lowered by one in each initialize while above 0. In the
			// first session it goes from 2 to 1 and show refuses; in the second it goes from 1 to
			// 0 and show is allowed from then on.
			if (getwillShowAfterRetensionPref () <= 0) {
				return true;
			}
			return false;
		}

		private int getwillShowAfterRetensionPref()
		{
			if( !PlayerPrefs.HasKey(PREF_SHOW_POPUP_AFTER_RETENSION))
			{
				PlayerPrefs.SetInt(PREF_SHOW_POPUP_AFTER_RETENSION, VALUE_SHOW_POPUP_AFTER_RETENSION);
			}
			
			return PlayerPrefs.GetInt(PREF_SHOW_POPUP_AFTER_RETENSION);
		}


		private void playShowAnimation()
		{
			// FPS is read from the last frame: a deltaTime of 0.02 gives 50 and plays the
			// animation, while 0.025 gives 40 and snaps to the end. A deltaTime of 0 gives
			// positive infinity in float division and also plays.
			float fps = ((1 / Time.deltaTime) );

			if (fps >= VALUE_ANIMATION_REQUIRED_FPS)
			{
				cacheFrameRate = Application.targetFrameRate;
				
				Application.targetFrameRate = 60;
				
				animManager.playShowAnimation ();

			}else{
				animationMode = false;
				animManager.showAnimationToEnd ();
				Logger.info("Showing animation is skip cause of low FPS");
			}
		}

		public void hideAndDestroy()
		{
			float destroyTime = 0;
			
			// isHideCall makes repeated calls no-ops, so onClose fires and Destroy is scheduled at
			// most once.
			if (!isHideCall) 
			{
				isHideCall = true;

				if(isShowing)
				{
					if(animationMode)
						animManager.playHideAnimation ();
					else
						animManager.hideAnimationToEnd ();
					
					if(onClose != null)
						onClose ();

					viewManager.enableNonCrossMarketingUI();
					// The root is kept for 5 seconds so the hide animation can play; when nothing
					// was shown, it is destroyed at once.
					destroyTime = 5;

				}
				else
				{
					destroyTime = 0;
				}

				Destroy (transform.parent.gameObject, destroyTime);
			}
		}

		public void onMainImageClick()
		{
			// Each click handler opens the store URL of its slot in the shared data array, then
			// reports this game's id together with the clicked game's id.
			goMarket (MarketingDataLoader.marketingDatas [MarketingDataLoader.DATA_MAIN].storeUrl);
			clickReporter.report (id, MarketingDataLoader.marketingDatas [MarketingDataLoader.DATA_MAIN].gameId);
		}

		public void onFirstSubImageClick()
		{
			goMarket (MarketingDataLoader.marketingDatas [MarketingDataLoader.DATA_SUB_FIRST].storeUrl);
			clickReporter.report (id, MarketingDataLoader.marketingDatas [MarketingDataLoader.DATA_SUB_FIRST].gameId);
		}

		public void onSecondSubImageClick()
		{
			goMarket (MarketingDataLoader.marketingDatas [MarketingDataLoader.DATA_SUB_SECOND].storeUrl);
			clickReporter.report (id, MarketingDataLoader.marketingDatas [MarketingDataLoader.DATA_SUB_SECOND].gameId);
		}
		public void onThirdSubImageClick()
		{
			goMarket (MarketingDataLoader.marketingDatas [MarketingDataLoader.DATA_SUB_THIRD].storeUrl);
			clickReporter.report (id, MarketingDataLoader.marketingDatas [MarketingDataLoader.DATA_SUB_THIRD].gameId);
		}

		public void onFourthSubImageClick()
		{
			goMarket (MarketingDataLoader.marketingDatas [MarketingDataLoader.DATA_SUB_FOURTH].storeUrl);
			clickReporter.report (id, MarketingDataLoader.marketingDatas [MarketingDataLoader.DATA_SUB_FOURTH].gameId);
		}


		private void goMarket(string marketUrl)
		{
			Application.OpenURL (marketUrl);
		}
		
		private void Awake()
		{
			// A manager that Instance made on a bare object has no prefab around it: nothing to load or show.
			if (transform.parent == null)
				return;

			if( didCrossMarketingIDSet() )
			{
				initialize();
				marketingDataLoader.requestMarketingData (id, onMarketingDataLoad);
			}else{
				Logger.error("Need to set cross marketing ID!!");
			}
		}

		private bool didCrossMarketingIDSet()
		{
			// id starts at 1, so this check fails only if id is set to -1.
			if(id.Equals(-1))
			{
				return false;
			}

			return true;
		}


		private void initialize()
		{

			if(instance == null)
				instance = this;

			setCanvasScalerByMode ();

			Logger.isDebugMode = debug;
			
			// The root persists across scene loads, which is why currentLevel can later differ
			// from levelOfCallShow.
			DontDestroyOnLoad (transform.parent.gameObject);	//use root gameObject.
			
			animManager = GetComponentInChildren< AnimationManager>();
			animManager.ignoreTimeScale = ignoreTimeScale;

			marketingDataLoader = gameObject.AddComponent<MarketingDataLoader>();
			textureLoader = gameObject.AddComponent< TextureLoader>();

			clickReporter = gameObject.AddComponent<ClickReporter>();

			viewManager = GetComponentInChildren< ViewManager>();
			viewManager.DisplayMode = mode;

			// This is the only place the countdown is lowered: each initialize takes one off while
			// the value is above 0.
			if (!isRetensionEnoughToShow()) {
				decreaseShowAfterRetensionPref();
			}

			Logger.info ("initialize..");
		}
		

		private void setCanvasScalerByMode()
		{
			// The reference resolution is 1242 by 2208 in VERTICAL mode and the swapped 2208 by
			// 1242 otherwise.
			float w = 1242;
			float h = 2208;
			
			if(mode.Equals(Mode.VERTICAL))
			{
				transform.parent.GetComponent<CanvasScaler>().referenceResolution = new Vector2(w, h);
			}else{

				transform.parent.GetComponent<CanvasScaler>().referenceResolution = new Vector2(h, w);
			}
		}

		private void decreaseShowAfterRetensionPref()
		{
			if( !PlayerPrefs.HasKey(PREF_SHOW_POPUP_AFTER_RETENSION))
			{
				PlayerPrefs.SetInt(PREF_SHOW_POPUP_AFTER_RETENSION, VALUE_SHOW_POPUP_AFTER_RETENSION);
			}

			int val = PlayerPrefs.GetInt(PREF_SHOW_POPUP_AFTER_RETENSION);
			val = val-1;

			Logger.info("Cross marketing pop up will be showed after "+val+" retension.");

			PlayerPrefs.SetInt(PREF_SHOW_POPUP_AFTER_RETENSION, val);
		}
		
		internal void onMarketingDataLoad(bool isSuccess)
		{
			if (isSuccess) {
				textureLoader.loadImageTexture (marketingDataLoader.json, MarketingDataLoader.marketingDatas, onTextureLoad);
			} else {

				if (onLoadDataFail != null)
					onLoadDataFail ();

				Logger.error ("Could NOT Load Marketing Data. Auto destory module.");
				// Nothing is showing yet at this point, so hideAndDestroy destroys the root at
				// once.
				hideAndDestroy ();
			}
		}
		
		internal void onTextureLoad(bool isSuccess)
		{
			if (isSuccess) 
			{
				// Set before show is retried so that show passes its texture check.
				isTextureLoad = true;

				if (onLoadDataSuccess != null)
					onLoadDataSuccess ();
				
				// show is retried only if it was called earlier and no other level has loaded
				// since.
				if ( didCalledShow() && isCurrentSceneSameWithCallingShowScene()) 
				{
					show();
				}
			} else {

				if (onLoadDataFail != null)
					onLoadDataFail ();

				Logger.error("Load all texture fail. Auto destory module.");
				hideAndDestroy ();
			}

		}

		private bool didCalledShow()
		{
			if (levelOfCallShow.Equals (-1)) {
				return false;
			}

			return true;
		}
		
		private bool isCurrentSceneSameWithCallingShowScene()
		{
			if (levelOfCallShow.Equals (currentLevel)) {
				return true;
			}

			return false;
		}

		private void OnLevelWasLoaded(int level)
		{
			currentLevel = level;
		}

		private void OnDestroy()
		{
			// Only an animated show changed targetFrameRate; it gets back the rate cached then.
			if(animationMode && isShowing)
				Application.targetFrameRate = cacheFrameRate;

			if(onDestroy != null)
				onDestroy();
		}
	}

}
