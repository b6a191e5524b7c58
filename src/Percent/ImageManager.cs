/*
 * Caches downloaded textures as PNG files in a cache folder under persistentDataPath. For each
 * entry, one PlayerPrefs key holds the source URL and another holds the file name. A cache hit
 * needs the stored URL to equal the requested one and the file to exist. saveTexture writes a new
 * file and repoints both keys, and loadTextureFromCache reads the file named by a key back into a
 * Texture2D.
 */
using UnityEngine;
using System;
using System.IO;

namespace Percent
{
	public class ImageManager 
	{
		internal const string PREF_MAIN_TITLE_URL = "percentMainTitleImgUrl";
		internal const string PREF_MAIN_TITLE_FILE_NAME = "percentMainTitleImgFileName";
		internal const string PREF_SUB_TITLE_URL = "percentSubTitleImgUrl";
		internal const string PREF_SUB_TITLE_FILE_NAME = "percentSubTitleImgFileName";
		internal const string PREF_GAME_IMG_URL = "percentGameImgUrl";
		internal const string PREF_GAME_ICON_IMG_URL = "percentGameIconImgUrl";
		internal const string PREF_GAME_IMG_FILE_NAME = "percentGameImgFileName";
		internal const string PREF_GAME_ICON_IMG_FILE_NAME = "percentGameIconImgFileName";
		/// <summary>
		/// Default returned for a missing key, which loadTextureFromCache treats as no cached file.
		/// </summary>
		private const string STR_EMPTY = "empty";
		
		private string cachePath = Application.persistentDataPath+"/cache";
		private const string SLASH = "/";
		private const string EX_PNG = ".png";
		internal ImageManager()
		{
			if (!Directory.Exists (cachePath)) 
			{
				Directory.CreateDirectory (cachePath);
			}
		}
		
		
		internal bool isCacheExist(string prefUrlName, string prefFileName, string url)
		{
			string cachedUrl = PlayerPrefs.GetString (prefUrlName, STR_EMPTY);
			string filePath = resolvePath(PlayerPrefs.GetString (prefFileName, STR_EMPTY));
			
			if (cachedUrl.Equals (url) && isFileExist (filePath)) {
				return true;
			}
			
			return false;
		}
		
		internal bool isCacheExist(int gameId, string url)
		{
			// Keys are a prefix plus the game id: for game 7 this checks percentGameImgUrl7 and
			// percentGameIconImgUrl7, so either the image or the icon entry matching url counts.
			if( isCacheExist(PREF_GAME_IMG_URL + gameId, PREF_GAME_IMG_FILE_NAME + gameId, url) 
			   || isCacheExist( PREF_GAME_ICON_IMG_URL + gameId, PREF_GAME_ICON_IMG_FILE_NAME + gameId, url))
			{
				return true;
			}
			
			return false;
		}
		
		private bool isFileExist(string path)
		{
			FileInfo fileCheck = new FileInfo(path);
			
			if (fileCheck.Exists) 
				return true;
			
			return false;
		}
		
		internal void saveTexture(string prefUrlName, string prefFileName, Texture2D texture, string url)
		{
			byte[] bytes = texture.EncodeToPNG ();
			
			// The name is the current time as a Windows file time number, so saves at different
			// times get different file names.
			string fileName =  DateTime.Now.ToFileTime().ToString();
			// The write is outside the try, so a write failure throws to the caller before either
			// key changes.
			File.WriteAllBytes (resolvePath(fileName), bytes);
			
			try
			{
				// The file this key held before is dropped, or it would be left behind on disk.
				File.Delete (resolvePath (PlayerPrefs.GetString (prefFileName, STR_EMPTY)));
				// If deleting throws, neither key is updated and the new file stays on disk.
				PlayerPrefs.SetString (prefUrlName, url);
				PlayerPrefs.SetString (prefFileName, fileName);
				
			}catch{
				Logger.error("Save cache image fail.");
			}
		}
		
		private string resolvePath(string fileName)
		{
			// For example, file name 123 becomes cachePath/123.png.
			return cachePath+SLASH+fileName+EX_PNG;
		}
		
		internal Texture2D loadTextureFromCache(string prefName)
		{
			// Takes the file-name key, not the URL key.
			string cachedFileName = PlayerPrefs.GetString (prefName, STR_EMPTY);
			if (cachedFileName.Equals (STR_EMPTY)) {
				
				Logger.error("There is no cached file.");
				return null;
			}
			
			string path = resolvePath (cachedFileName);
			
			if (!isFileExist (path)) {
				Logger.error("Cached file is exist in list But There is no actual cached file.");
				return null;
			}

			Logger.info ("Cached Hit!!");
			return loadPNG (path);
		}
		
		internal Texture2D loadPNG(string filePath)
		{  
			
			Texture2D tex = null;
			if (isFileExist (filePath)) 
			{
				try{
					 byte[] fileData = File.ReadAllBytes(filePath); 
					 // 2x2 is only a placeholder; LoadImage resizes it. Returns null if the file
					 // is missing, reading throws or the bytes are no image.
					 tex = new Texture2D(2,2, TextureFormat.ARGB32, false); 
					if (!tex.LoadImage(fileData)) //..this will auto-resize the texture dimensions. 
						tex = null;
				}catch{
					Logger.error("Cached file load fail");
				}
			}
			
			return tex; 
		}
		
	}
}
