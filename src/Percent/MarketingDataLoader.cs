/*
 * Fetches this game's cross-marketing list and fills a shared five-slot array that the manager and
 * texture loader read. requestMarketingData stores the id and callback, then starts a coroutine
 * that sends a GET and parses the reply as JSON. The callback gets true only when the request had
 * no error and the reply's success flag is set. On success, one random entry is also saved to
 * PlayerPrefs for the badge to use offline.
 */
using UnityEngine;
using System.Collections;

namespace Percent
{
	public class MarketingDataLoader : MonoBehaviour 
	{
		/// <summary>
		/// Static, so it is shared by every instance, and each Awake replaces it with a new array
		/// of 5.
		/// </summary>
		internal static MarketData[] marketingDatas;
		internal Boomlagoon.JSON.JSONObject json;

		//Hiddens
		private UnityEngine.Events.UnityAction<bool> onDataLoadAction;
		private int id;
		
		/// <summary>
		/// Slot indices into marketingDatas, used by the manager's click handlers.
		/// </summary>
		public static int DATA_MAIN = 0;
		public static int DATA_SUB_FIRST = 1;
		public static int DATA_SUB_SECOND = 2;
		public static int DATA_SUB_THIRD = 3;
		public static int DATA_SUB_FOURTH = 4;
		
		private void Awake()
		{
			marketingDatas = new MarketData[5];
		}

		internal void requestMarketingData(int id, UnityEngine.Events.UnityAction<bool> onDataLoadAction)
		{
			this.id = id;
			this.onDataLoadAction = onDataLoadAction;
			
			StartCoroutine (sendGETMarketingData ());
		}

		private System.Collections.IEnumerator sendGETMarketingData()
		{
			Parameter param = getRequestParameter ();
			
			var www = new WWW (PercentHttp.resolve(param.getURL()));
			yield return www;
			
			if (!PercentHttp.isRequestError (www)) {
				json = Boomlagoon.JSON.JSONObject.Parse (www.text);
				
				if (PercentHttp.isRequestSuccess(json)) {
					
					// The array is filled before the callback runs, since the callback starts the
					// texture load that reads it.
					setMarketingDataFromJson();

					if(onDataLoadAction != null)
						onDataLoadAction(true);


					Logger.info("marketing data request result is SUCCESS");
				}else{
					
					if(onDataLoadAction != null)
						onDataLoadAction(false);

					Logger.error("marketing data request result is FAIL, See request parameter is valid.");
				}
			}else{

				if(onDataLoadAction != null)
					onDataLoadAction(false);

				Logger.error ("WWW Error: "+www.error);
				Logger.error ("request error");
			}
			
			// Disposed on every path, after the callback has run.
			www.Dispose ();
		}

		private Parameter getRequestParameter()
		{
			Parameter param = new Parameter (PercentHttp.POST_REQ_GET_MARKETING_DATA);
			param.addParamater (PercentHttp.REQ_PARAM_OS, Util.getPlatform ());
			param.addParamater (PercentHttp.REQ_PARAM_GAME_ID, id);
			param.addParamater (PercentHttp.REQ_PARAM_COUNTRY, Util.getRegion ());

			return param;
		}

		private void setMarketingDataFromJson()
		{
			Boomlagoon.JSON.JSONArray dataArray = json.GetArray (PercentHttp.RES_PARAM_DATA_LIST);

			// Reads the first five list entries. game_id arrives as a string and is parsed to int,
			// and the image key depends on the manager's mode: image_url for VERTICAL,
			// landscape_url otherwise.
			for (int i = 0; i < marketingDatas.Length; i++) 
			{
				marketingDatas[i].gameId = int.Parse(dataArray[i].Obj.GetString (PercentHttp.RES_PARAM_GAME_ID));
				marketingDatas[i].storeUrl = dataArray[i].Obj.GetString(PercentHttp.RES_PARAM_STORE_URL);

				if( CrossMarketingManager.Instance.mode.Equals( Mode.VERTICAL))
				{
					marketingDatas[i].imageUrl = dataArray[i].Obj.GetString(PercentHttp.RES_PARAM_IMG_URL);
				}else{
					marketingDatas[i].imageUrl = dataArray[i].Obj.GetString(PercentHttp.RES_PARAM_LANDSCAPE_URL);
				}

				marketingDatas[i].iconUrl = dataArray[i].Obj.GetString(PercentHttp.RES_PARAM_ICON_URL);
			}

			saveBadgeMarketingDataForNoInternetConnectionEnv ();

			logData ();
		}

		private void saveBadgeMarketingDataForNoInternetConnectionEnv()
		{
			// Integer Random.Range excludes the max, so idx is 0 to 4.
			int idx = Random.Range (0, marketingDatas.Length);

			PlayerPrefs.SetInt (Badge.PREF_SAVED_GAME_ID_FOR_NO_INTERNET_CONN, marketingDatas[idx].gameId);
			PlayerPrefs.SetString (Badge.PREF_SAVED_STORE_URL_FOR_NO_INTERNET_CONN, marketingDatas[idx].storeUrl);
		}

		private void logData()
		{
			for(int i=0; i<marketingDatas.Length; i++)
			{
				Logger.info ("-----------------------------Cross marketing data["+i+"]-----------------------------");
				Logger.info ("gameId : "+marketingDatas[i].gameId);
				Logger.info ("iconUrl : "+marketingDatas[i].iconUrl);
				Logger.info ("imageUrl : "+marketingDatas[i].imageUrl);
				Logger.info ("storeUrl : "+marketingDatas[i].storeUrl);
			}
		}
	}
}
