/*
 * Holds the server host, request paths and the request and response key names shared by the loader
 * and the click reporter. Its helpers join the host to a path and classify a reply.
 */
using UnityEngine;

namespace Percent
{
	public class PercentHttp
	{
		internal static string HOST = "https://www.crossmarketing.example";
	
		internal static string POST_REQ_GET_MARKETING_DATA = "/get_marketing_data";
		internal static string POST_REQ_CLICK = "/post_cross_click";
		
		// request url-params
		internal static string REQ_PARAM_GAME_ID = "id";
		internal static string REQ_PARAM_OS = "os";
		internal static string REQ_PARAM_COUNTRY = "country";
		internal static string REQ_PARAM_CLICK_GAME_ID = "to_id";
		
		// requested object keys
		internal static string RES_PARAM_RESULT = "success";
		internal static string RES_PARAM_HEAD_TITLE_IMG_URL = "headTitle";
		internal static string RES_PARAM_SUB_TITLE_IMG_URL = "subTitle";
		internal static string RES_PARAM_DATA_LIST = "marketDataList";
		internal static string RES_PARAM_GAME_ID = "game_id";
		internal static string RES_PARAM_STORE_URL = "store_url";
		internal static string RES_PARAM_IMG_URL = "image_url";
		internal static string RES_PARAM_LANDSCAPE_URL = "landscape_url";
		internal static string RES_PARAM_ICON_URL = "icon_url";
		
		// CTOR --------------------------------------------------------------	
		public PercentHttp()
		{}
		
		// ---------------------------------------------------------------
		//  return request url (host + url)
		internal static string resolve(string url)
		{
			// The path already carries its query string from Parameter, so this only prepends the
			// host.
			return HOST + url;
		}
		
		// ---------------------------------------------------------------
		internal static bool isRequestError(WWW www)
		{
			// A reply that arrives but whose JSON has success set to false passes here and is
			// caught by isRequestSuccess instead.
			if(www.error != null)
				return true;
			
			return false;
		}
		
		// ---------------------------------------------------------------
		internal static bool isRequestSuccess(Boomlagoon.JSON.JSONObject json)
		{
			// Callers read marketDataList only when this returns true.
			if (json.GetBoolean (RES_PARAM_RESULT))
				return true;
			
			return false;
		}
	}
	
}
