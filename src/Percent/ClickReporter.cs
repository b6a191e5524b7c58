/*
 * Reports a store click to the server: report starts a coroutine that sends a GET with the
 * platform, this game's id, the region and the clicked game's id. It waits for the request to
 * finish and disposes it without reading the reply.
 */
using UnityEngine;
using System.Collections;

namespace Percent
{
	public class ClickReporter : MonoBehaviour  
	{
		internal void report(int sendId, int clickedGameId)
		{
			StartCoroutine (sendGETClick (sendId, clickedGameId));
		}

		System.Collections.IEnumerator sendGETClick(int sendId, int clickedGameId)
		{
			Parameter param = new Parameter (PercentHttp.POST_REQ_CLICK);
			param.addParamater (PercentHttp.REQ_PARAM_OS, Util.getPlatform ());
			param.addParamater (PercentHttp.REQ_PARAM_GAME_ID, sendId);
			param.addParamater (PercentHttp.REQ_PARAM_COUNTRY, Util.getRegion ());
			param.addParamater (PercentHttp.REQ_PARAM_CLICK_GAME_ID, clickedGameId);

			// Create a download object
			var www = new WWW(PercentHttp.resolve(param.getURL()));

			// Wait until the download is done
			yield return www;  

			www.Dispose ();
		}
	
	}
}
