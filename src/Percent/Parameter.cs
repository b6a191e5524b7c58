/*
 * Builds a request path with a query string, joining the first added pair with ? and later ones
 * with &: prefix /post_cross_click plus os and id gives /post_cross_click?os=...&id=....
 */
using UnityEngine;

namespace Percent
{
	public class Parameter : MonoBehaviour 
	{
		private string url;
		private bool isFirstParameter = true;
		
		internal Parameter(string prefix)
		{
			url = prefix;
		}
		
		internal void addParamater(string key, string paramValue)
		{
			if (isFirstParameter) {
				url += "?" + key + "=" + paramValue;
				isFirstParameter = false;
			} else {
				url += "&" + key + "=" + paramValue;
			}
		}
		
		internal void addParamater(string key, int paramValue)
		{
			addParamater(key, paramValue.ToString());
		}
		
		internal string getURL()
		{
			return url;
		}
	}
}
