/*
 * Loads the images of a cross-marketing view, either from ImageManager's cache or by WWW download,
 * and reports once through a callback whether all of them succeeded. loadImageTexture stores the
 * callback and starts up to seven jobs: the head title, the main image, four sub icons and, in
 * vertical mode only, the sub title. Every job ends in ifDoneJobAboutAllTextureThenCallBack,
 * whether it was a cache hit, a successful download or a failed one. That method counts down
 * numOfJob and checks isLoad when the count reaches zero. Awake must run first, since it sets the
 * counter and the flags from the mode.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using Boomlagoon.JSON;

namespace Percent
{
    public class TextureLoader : MonoBehaviour
    {
        const int INDEX_LOAD_TEXTURE_TITLE = 0;
        const int INDEX_LOAD_TEXTURE_MAIN = 1;
        const int INDEX_LOAD_TEXTURE_SUB_TITLE = 2;

        /// <summary>
        /// The number of jobs still outstanding; it is counted down once per finished job, whether
        /// the job succeeded or not.
        /// </summary>
        int numOfJob;
        /// <summary>
        /// One success flag per slot, indexed like ViewManager's slots: 0 is the title, 1 the main
        /// image, 2 the sub title, and 3 to 6 the sub icons.
        /// </summary>
        bool[] isLoad;

        UnityAction<bool> onTextureLoadAction;

        ImageManager imgManager;
        ViewManager viewManager;


        void Awake()
        {
            imgManager = new ImageManager();
            viewManager = GetComponentInChildren<ViewManager>();

            // Init some variable.
            numOfJob = ViewManager.VALUE_NUM_OF_LOAD_TEXTURE;
            isLoad = new bool[ViewManager.VALUE_NUM_OF_LOAD_TEXTURE];

            // In horizontal mode the sub title is never loaded, so it is dropped from the count
            // and marked done up front; for example, 7 jobs become 6. Without this, the count
            // would never reach zero and the result would be false.
            if (CrossMarketingManager.Instance.mode.Equals(Mode.HORIZONTAL))
            {
                numOfJob--;
                isLoad[INDEX_LOAD_TEXTURE_SUB_TITLE] = true;
            }
        }

        /// <summary>
        /// Import JSON data object.
        /// </summary>
        /// <param name="json">Json object.</param>
        internal void loadImageTexture(JSONObject json, MarketData[] marketDatas, UnityAction<bool> onTextureLoadAction)
        {
            // The callback is stored before any load starts, because cache hits finish
            // synchronously and can reach the counter during this same call.
            this.onTextureLoadAction = onTextureLoadAction;

            loadTextureByMode(json, marketDatas);
        }

        /// <summary>
        /// Load texture by display mode [Vertical or Horizontal].
        /// </summary>
        void loadTextureByMode(JSONObject json, MarketData[] marketDatas)
        {
            loadHeadTitleTexture(json);
            loadMainTexture(marketDatas);
            loadSubTextures(marketDatas);
            // The sub title is loaded only in vertical mode, which matches the count that Awake
            // reduced for horizontal mode.
            if (CrossMarketingManager.Instance.mode.Equals(Mode.VERTICAL))
            {
                loadSubTitleTexture(json);
            }
        }

        void loadHeadTitleTexture(JSONObject json)
        {
            // The title is cached under fixed key names, with the current URL passed to the
            // existence check. If a cache entry exists but fails to load, the code falls back to a
            // download.
            if (!imgManager.isCacheExist(
                "percentMainTitleImgUrl",
                "percentMainTitleImgFileName",
                json.GetString(PercentHttp.RES_PARAM_HEAD_TITLE_IMG_URL)))
            {
                StartCoroutine(getHeadTitleTexture(json.GetString(PercentHttp.RES_PARAM_HEAD_TITLE_IMG_URL)));
            }
            else
            {
                Texture2D tex = imgManager.loadTextureFromCache("percentMainTitleImgFileName");
                if (tex == null)
                {
                    Logger.error("Load Cache head title fail. download via http.");
                    StartCoroutine(getHeadTitleTexture(json.GetString(PercentHttp.RES_PARAM_HEAD_TITLE_IMG_URL)));
                }
                else
                {
                    viewManager.title.texture = tex;
                    isLoad[INDEX_LOAD_TEXTURE_TITLE] = true;
                    ifDoneJobAboutAllTextureThenCallBack();
                }
            }
        }

        IEnumerator getHeadTitleTexture(string url)
        {
            WWW getTexRequest = new WWW(url);
            // Waits until the download completes.
            yield return getTexRequest;

            if (!PercentHttp.isRequestError(getTexRequest))
            {
                viewManager.title.texture = getTexRequest.texture;
                // Native size fits the title's rect to the downloaded image.
                viewManager.title.SetNativeSize();
                imgManager.saveTexture(
                    "percentMainTitleImgUrl", 
                    "percentMainTitleImgFileName", 
                    getTexRequest.texture, url
                );
                isLoad[INDEX_LOAD_TEXTURE_TITLE] = true;
            }
            else
            {
                Logger.error("Get main title image FAIL.");
                // On failure the flag stays false, and the coroutine waits one more frame before
                // the job is counted.
                yield return null;
            }

            // The job is counted on success and failure alike, so the final callback always fires;
            // the request is disposed only after that.
            ifDoneJobAboutAllTextureThenCallBack();
            getTexRequest.Dispose();
        }

        void loadMainTexture(MarketData[] marketDatas)
        {
            // The main image uses ImageManager's two-argument check on the game id and image URL.
            // It then loads the file named "percentGameImgFileName" plus the game id, which is the
            // same name the download path saves under.
            if (!imgManager.isCacheExist(
                marketDatas[MarketingDataLoader.DATA_MAIN].gameId,
                marketDatas[MarketingDataLoader.DATA_MAIN].imageUrl))
            {
                StartCoroutine(getMainTexture(marketDatas[MarketingDataLoader.DATA_MAIN].gameId, marketDatas[MarketingDataLoader.DATA_MAIN].imageUrl));
            }
            else
            {
                Texture2D tex = imgManager.loadTextureFromCache("percentGameImgFileName" + marketDatas[MarketingDataLoader.DATA_MAIN].gameId);
                if (tex == null)
                {
                    Logger.error("Load Cache main texture fail. download via http.");
                    StartCoroutine(getMainTexture(marketDatas[MarketingDataLoader.DATA_MAIN].gameId, marketDatas[MarketingDataLoader.DATA_MAIN].imageUrl));
                }
                else
                {
                    viewManager.main.texture = tex;
                    isLoad[INDEX_LOAD_TEXTURE_MAIN] = true;
                    ifDoneJobAboutAllTextureThenCallBack();
                }
            }
        }

        IEnumerator getMainTexture(int gameID, string url)
        {
            WWW getTexRequest = new WWW(url);
            yield return getTexRequest;

            if (!PercentHttp.isRequestError(getTexRequest))
            {
                viewManager.main.texture = getTexRequest.texture;
                // The keys include the game id, so each game keeps its own cached main image.
                imgManager.saveTexture(
                    "percentGameImgUrl" + gameID, 
                    "percentGameImgFileName" + gameID, 
                    getTexRequest.texture, url
                );
                isLoad[INDEX_LOAD_TEXTURE_MAIN] = true;
            }
            else
            {
                Logger.error("Get main image FAIL.");
                yield return null;
            }

            ifDoneJobAboutAllTextureThenCallBack();
            getTexRequest.Dispose();
        }

        void loadSubTitleTexture(JSONObject json)
        {
            if (!imgManager.isCacheExist(
                "percentSubTitleImgUrl",
                "percentSubTitleImgFileName",
                json.GetString(PercentHttp.RES_PARAM_SUB_TITLE_IMG_URL)))
            {
                StartCoroutine(getSubTitleTexture(json.GetString(PercentHttp.RES_PARAM_SUB_TITLE_IMG_URL)));
            }
            else
            {
                Texture2D tex = imgManager.loadTextureFromCache("percentSubTitleImgFileName");
                if (tex == null)
                {
                    Logger.error("Load Cache sub title fail. download via http.");
                    StartCoroutine(getSubTitleTexture(json.GetString(PercentHttp.RES_PARAM_SUB_TITLE_IMG_URL)));
                }
                else
                {
                    viewManager.subTitle.texture = tex;
                    isLoad[INDEX_LOAD_TEXTURE_SUB_TITLE] = true;
                    ifDoneJobAboutAllTextureThenCallBack();
                }
            }
        }

        IEnumerator getSubTitleTexture(string url)
        {
            WWW getTexRequest = new WWW(url);
            yield return getTexRequest;

            if (!PercentHttp.isRequestError(getTexRequest))
            {
                viewManager.subTitle.texture = getTexRequest.texture;
                viewManager.subTitle.SetNativeSize();
                imgManager.saveTexture(
                    "percentSubTitleImgUrl", 
                    "percentSubTitleImgFileName", 
                    getTexRequest.texture, url
                );
                isLoad[INDEX_LOAD_TEXTURE_SUB_TITLE] = true;
            }
            else
            {
                Logger.error("Get sub title image FAIL.");
                yield return null;
            }

            ifDoneJobAboutAllTextureThenCallBack();
            getTexRequest.Dispose();
        }

        void loadSubTextures(MarketData[] marketDatas)
        {
            // Sub icons come from marketDatas[1] to marketDatas[4]. Entry i goes to
            // viewManager.sub[i - 1] and to flag isLoad[i + 2]; for example, i = 1 fills sub[0]
            // and isLoad[3]. marketDatas must therefore hold at least five entries.
            for (int i = 1; i <= ViewManager.VALUE_NUM_OF_SUB; i++)
            {
                if (!imgManager.isCacheExist(
                    marketDatas[i].gameId,
                    marketDatas[i].iconUrl))
                {
                    StartCoroutine(getSubTexture(marketDatas[i].gameId, marketDatas[i].iconUrl, i - 1));
                }
                else
                {
                    Texture2D tex = imgManager.loadTextureFromCache("percentGameIconImgFileName" + marketDatas[i].gameId);
                    if (tex == null)
                    {
                        Logger.error("Load Cache sub texture fail. download via http.");
                        StartCoroutine(getSubTexture(marketDatas[i].gameId, marketDatas[i].iconUrl, i - 1));
                    }
                    else
                    {
                        viewManager.sub[i - 1].texture = tex;
                        isLoad[i + 2] = true;
                        ifDoneJobAboutAllTextureThenCallBack();
                    }
                }
            }
        }

        IEnumerator getSubTexture(int gameID, string url, int viewerID)
        {
            WWW getTexRequest = new WWW(url);
            yield return getTexRequest;

            if (!PercentHttp.isRequestError(getTexRequest))
            {
                viewManager.sub[viewerID].texture = getTexRequest.texture;
                imgManager.saveTexture(
                    "percentGameIconImgUrl" + gameID, 
                    "percentGameIconImgFileName" + gameID, 
                    getTexRequest.texture, url);
                // viewerID is i - 1, so viewerID + 3 lands on the same flag as i + 2 in the cache
                // path.
                isLoad[viewerID + 3] = true;
            }
            else
            {
                Logger.error("Get icon image FAIL.");
                yield return null;
            }

            ifDoneJobAboutAllTextureThenCallBack();
            getTexRequest.Dispose();
        }

        /// <summary>
        /// Check if the load texture job done. If the job had done, send the result.
        /// </summary>
        void ifDoneJobAboutAllTextureThenCallBack()
        {
            // The count is decremented first: with 7 jobs, the first six calls return here and the
            // seventh reports the result.
            if (--numOfJob > 0)
            {
                return;
            }

            // The callback receives true only if every flag is set, including the sub-title flag
            // that is preset in horizontal mode.
            if (isAllTextureSetSuccess())
            {
                if (onTextureLoadAction != null)
                {
                    onTextureLoadAction.Invoke(true);
                }
            }
            else
            {
                onTextureLoadAction.Invoke(false);
            }
        }

        bool isAllTextureSetSuccess()
        {
            // Scans the whole array without stopping early: any false flag makes the result false,
            // and an all-true array returns true.
            bool result = true;
            for (int i = 0; i < isLoad.Length; i++)
            {
                if (isLoad[i].Equals(false))
                {
                    result = false;
                }
            }

            return result;
        }
    }
}
