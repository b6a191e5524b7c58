// Tests of the cross-marketing pop-up (src/Percent) against the server stand-in: load, show, click, close, failures.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using CodeStage.AntiCheat.ObscuredTypes;
using Example;
using Percent;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test starts from the first launch made by the Launch constructor, so a test that needs
    /// a second or third launch calls Relaunch itself; cache files and PlayerPrefs carry over
    /// between those launches because they share one data folder.
    /// </summary>
    public class CrossMarketingTests : Launch
    {
        /// <summary>
        /// The module's picture cache sits inside the test's own data folder, so every test starts
        /// with it empty; a full load leaves seven files, one for each RawImage checked in the
        /// first test.
        /// </summary>
        string CacheDir => Path.Combine(dataPath, "cache");

        /// <summary>
        /// Looks for the text "cross-marketing" in the host's status line, so it reports what the
        /// host says is showing, not the pop-up's alpha or position.
        /// </summary>
        static bool Showing => Host.Status().Contains("cross-marketing");

        /// <summary>
        /// GameObject.Find returns null once the module's root object has been destroyed, which is
        /// how the tests see it remove itself after a close or a failed load.
        /// </summary>
        static bool ModuleAlive => GameObject.Find("PercentCrossMarketing") != null;

        static float X(string name) => Host.Find(name).transform.localPosition.x;

        static float Alpha(string name) => Get<RawImage>(name).color.a;

        /// <summary>Quits and launches again, with the module's requests sent to host
        /// and, for HORIZONTAL, the module's mode changed in the Loading scene.</summary>
        static void RelaunchAt(string host, Mode mode = Mode.VERTICAL)
        {
            // The callback given to Host.Start sets PercentHttp.HOST, so the address is in place
            // before the module of the new launch asks for its data.
            Host.Quit();
            Host.Start(() =>
            {
                if (mode == Mode.HORIZONTAL)
                {
                    // For HORIZONTAL, scene 0 is registered again so that it builds the
                    // LoadingSceneManager and the prefab with the manager already switched to the
                    // landscape mode.
                    EngineHost.RegisterScene(0, "Loading", () =>
                    {
                        new GameObject("LoadingSceneManager").AddComponent<LoadingSceneManager>();
                        CrossMarketingPrefab.Build().GetComponentInChildren<CrossMarketingManager>().mode = mode;
                    });
                }
                PercentHttp.HOST = host;
            });
        }

        /// <summary>A server of the test's own on this machine: it answers each marketing data request with
        /// answer(what the stand-in server answers).</summary>
        static HttpListener Serve(Func<string, string> answer)
        {
            var listener = new HttpListener();
            // FreePort picks the port, so several listeners made in one test never collide.
            listener.Prefixes.Add("http://127.0.0.1:" + FreePort() + "/");
            listener.Start();
            Task.Run(async () =>
            {
                using var client = new HttpClient();
                while (listener.IsListening)
                {
                    try
                    {
                        HttpListenerContext context = await listener.GetContextAsync();
                        string real = await client.GetStringAsync(Host.Server.BaseUrl + "get_marketing_data" + context.Request.Url.Query);
                        byte[] body = Encoding.UTF8.GetBytes(answer(real));
                        context.Response.OutputStream.Write(body);
                        context.Response.Close();
                    }
                    catch (Exception) when (!listener.IsListening)
                    {
                    }
                }
            });
            return listener;
        }

        /// <summary>What the game prints to standard output while act runs.</summary>
        static string Printed(Action act)
        {
            var output = new StringWriter();
            TextWriter console = Console.Out;
            // Console.Out is restored in finally, so a throwing act does not leave later output
            // captured.
            Console.SetOut(output);
            try
            {
                act();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        static int FreePort()
        {
            // Port 0 lets the system choose a free loopback port; the probe is stopped again so
            // that the port is released for the caller, and in the last failure case nothing
            // listens on it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        [Fact]
        public void LaunchLoadsMarketDataAndCachesPictures()
        {
            Host.Wait(0.1f);
            Assert.Equal(new Vector2(1242, 2208), Get<CanvasScaler>("PercentCrossMarketing").referenceResolution);
            // Checks the countdown after a first launch;
            // CountdownStaysAtZeroAndStoredNoAdsStopsShow shows it reaching zero by the third
            // launch.
            Assert.Equal(1, PlayerPrefs.GetInt("ShowAfterRetension"));
            Assert.Equal("?os=android&id=1&country=" + PreciseLocale.GetRegion(), Host.Server.LastDataQuery);
            MarketData[] data = MarketingDataLoader.marketingDatas;
            Assert.Equal(new[] { 2, 3, 4, 5, 6 }, data.Select(d => d.gameId));
            Assert.Equal(Host.Server.BaseUrl + "image/2/image.png", data[0].imageUrl);
            Assert.Equal(Host.Server.BaseUrl + "image/6/icon.png", data[4].iconUrl);
            Assert.Equal("https://store.example/app/4", data[2].storeUrl);
            // The badge pref keeps one of the five games (ids 2 to 6) and its store URL for use
            // with no connection.
            int badge = PlayerPrefs.GetInt(Badge.PREF_SAVED_GAME_ID_FOR_NO_INTERNET_CONN);
            Assert.InRange(badge, 2, 6);
            Assert.Equal("https://store.example/app/" + badge, PlayerPrefs.GetString(Badge.PREF_SAVED_STORE_URL_FOR_NO_INTERNET_CONN));
            foreach (string view in new[] { "CrossTitle", "CrossMain", "CrossSubTitle", "CrossIcon1", "CrossIcon2", "CrossIcon3", "CrossIcon4" })
            {
                Assert.NotNull(Get<RawImage>(view).texture);
            }
            Assert.Equal(6, Get<RawImage>("CrossMain").texture.height);
            Assert.Equal(7, Directory.GetFiles(CacheDir).Length);

            ToTitle();
            Assert.NotNull(GameObject.Find("GameManager"));
            Assert.True(ModuleAlive);
        }

        [Fact]
        public void SecondLaunchShowsPopUpWhenGameStarts()
        {
            ToTitle();
            Assert.False(Showing);
            Assert.Equal(0f, Alpha("CrossMain"));
            Assert.False(Get<RawImage>("CrossBackground").raycastTarget);

            Relaunch();
            // The pop-up is still sliding at 2.1 s (x between 1 and 2600), and by 2.6 s it has
            // reached x 0 with the background at alpha 0.7.
            Host.Wait(2.1f);
            Assert.True(Showing);
            Assert.Equal(1f, Alpha("CrossMain"));
            Assert.Equal(1f, Alpha("CrossIcon4"));
            Assert.True(Get<RawImage>("CrossBackground").raycastTarget);
            Assert.InRange(X("CrossMain"), 1f, 2600f);
            Host.Wait(0.5f);
            Assert.Equal(0f, X("CrossMain"));
            Assert.Equal(-385f, X("CrossIcon1"));
            Assert.Equal(0.7f, Alpha("CrossBackground"), 3);
        }

        [Fact]
        public void TapOnPictureOpensStoreAndReportsClick()
        {
            Relaunch();
            Host.Wait(2.6f);
            string output = Printed(() =>
            {
                Host.Click("CrossMain");
                Host.Click("CrossIcon4");
            });
            Assert.Contains("OpenURL https://store.example/app/2", output);
            Assert.Contains("OpenURL https://store.example/app/6", output);
            // Each click is recorded by the server as a pair of this game's id, 1, and the id of
            // the game clicked: 2 for the main picture and 6 for the fourth icon.
            Assert.Equal(new[] { (1, 2), (1, 6) }, Host.Server.Clicks.TakeLast(2));
        }

        [Fact]
        public void CloseHidesPopUpAndDestroysModuleFiveSecondsLater()
        {
            Relaunch();
            Host.Wait(2.6f);
            Host.Click("CrossCloseRight");
            Assert.False(Get<RawImage>("CrossBackground").raycastTarget);
            // After the close, 0.6 s is enough to slide everything off to x -2610 and clear the
            // background; the module still exists at 4.9 s and is gone at 5.1 s, so it is removed
            // about 5 s after the click.
            Host.Wait(0.6f);
            Assert.Equal(-2610f, X("CrossMain"));
            Assert.Equal(-2225f, X("CrossIcon1"));
            Assert.Equal(0f, Alpha("CrossBackground"));
            Host.Wait(4.3f);
            Assert.True(ModuleAlive);
            Host.Wait(0.2f);
            Assert.False(ModuleAlive);
            Assert.False(Showing);
        }

        [Fact]
        public void FailedLoadDestroysModuleAndUnreachableServerShowsNothing()
        {
            // A reply with success false makes the module destroy itself within the first frames.
            using (HttpListener refusing = Serve(real => "{\"success\":false}"))
            {
                RelaunchAt(refusing.Prefixes.First().TrimEnd('/'));
                Host.Wait(0.1f);
                Assert.False(ModuleAlive);
            }
            // Pointing the title picture at a missing path makes one download fail, which also
            // destroys the module.
            using (HttpListener missing = Serve(real => real.Replace("image/title/head.png", "missing/head.png")))
            {
                RelaunchAt(missing.Prefixes.First().TrimEnd('/'));
                Host.Wait(0.1f);
                Assert.False(ModuleAlive);
                // The Game scene asks CrossMarketingManager.Instance to show: a bare manager, with nothing to load.
                Assert.DoesNotContain("Exception in", Printed(ToTitle));
                Assert.False(Showing);
            }

            // With no server at all, the Game scene still comes up, and neither the module nor the
            // pop-up appears.
            RelaunchAt("http://127.0.0.1:" + FreePort());
            ToTitle();
            Assert.False(ModuleAlive);
            Assert.False(Showing);
        }

        [Fact]
        public void PicturesComeFromCacheOnlyWhenUrlAndFileMatch()
        {
            Host.Wait(0.1f);
            Relaunch();
            Host.Wait(0.1f);
            Assert.Equal(7, Directory.GetFiles(CacheDir).Length);
            Assert.Equal(6, Get<RawImage>("CrossMain").texture.height);

            // Changing the stored title URL makes it differ from the server's URL, and deleting
            // one icon file breaks the match for that icon; both pictures must then be fetched
            // again.
            PlayerPrefs.SetString(ImageManager.PREF_MAIN_TITLE_URL, "http://old.example/head.png");
            string iconFile = PlayerPrefs.GetString(ImageManager.PREF_GAME_ICON_IMG_FILE_NAME + 3);
            File.Delete(Path.Combine(CacheDir, iconFile + ".png"));
            Relaunch();
            Host.Wait(0.1f);
            // The title's old file goes with its new one; the lost icon is fetched again.
            Assert.Equal(7, Directory.GetFiles(CacheDir).Length);
            Assert.Equal(Host.Server.BaseUrl + "image/title/head.png", PlayerPrefs.GetString(ImageManager.PREF_MAIN_TITLE_URL));
            Assert.NotEqual(iconFile, PlayerPrefs.GetString(ImageManager.PREF_GAME_ICON_IMG_FILE_NAME + 3));
        }

        [Fact]
        public void ShowCalledBeforePicturesArriveShowsOnArrival()
        {
            // GameManager calls show() only once Game is up; here it comes while the pictures are on their way.
            Relaunch();
            // show() is called right after the relaunch, before any WWW has finished; the pop-up
            // appears in the frame in which the pictures arrive.
            CrossMarketingManager.Instance.show();
            Assert.False(Showing);
            Host.Wait(0.1f);
            Assert.True(Showing);
        }

        [Fact]
        public void CountdownStaysAtZeroAndStoredNoAdsStopsShow()
        {
            Relaunch();
            // The constructor made the first launch, so this is the third; the countdown is 0 and
            // stays there, and the pop-up shows once the Game scene is up.
            Relaunch();
            Assert.Equal(0, PlayerPrefs.GetInt("ShowAfterRetension"));
            ToTitle();
            Assert.True(Showing);

            Relaunch();
            // NoADS is set after the pictures have loaded, so the pop-up is kept back by the flag
            // alone and not by a failed load.
            ObscuredPrefs.SetBool("NoADS", true);
            ToTitle();
            Assert.NotNull(Get<RawImage>("CrossMain").texture);
            Assert.False(Showing);
        }

        [Fact]
        public void UnderFiftyFpsPopUpJumpsIntoPlaceAndOut()
        {
            Relaunch();
            // Time.timeScale is 1.5, and in this run the pop-up sits at its final positions with
            // no slide in between, and the close moves it off at once, within the same call.
            Time.timeScale = 1.5f;
            Host.Wait(1.5f);
            Assert.True(Showing);
            Assert.Equal(0f, X("CrossMain"));
            Assert.Equal(0.7f, Alpha("CrossBackground"), 3);
            Host.Click("CrossCloseLeft");
            Assert.Equal(-2610f, X("CrossMain"));
            Assert.Equal(-2995f, X("CrossIcon4"));
            Assert.Equal(0f, Alpha("CrossBackground"));
        }

        [Fact]
        public void HorizontalModeUsesLandscapePicturesWithoutSubTitle()
        {
            RelaunchAt(Host.Server.BaseUrl.TrimEnd('/'), Mode.HORIZONTAL);
            Host.Wait(0.1f);
            // In landscape the reference resolution is swapped (2208 by 1242), landscape pictures
            // are used (height 4 instead of 6), and the subtitle gets no texture and stays parked
            // at x 2610.
            Assert.Equal(new Vector2(2208, 1242), Get<CanvasScaler>("PercentCrossMarketing").referenceResolution);
            Assert.Equal(Host.Server.BaseUrl + "image/2/landscape.png", MarketingDataLoader.marketingDatas[0].imageUrl);
            Assert.Equal(4, Get<RawImage>("CrossMain").texture.height);
            Assert.Null(Get<RawImage>("CrossSubTitle").texture);
            ToTitle();
            Host.Wait(0.5f);
            Assert.True(Showing);
            Assert.Equal(-134f, X("CrossMain"));
            Assert.Equal(762f, X("CrossIcon1"));
            Assert.Equal(2610f, X("CrossSubTitle"));
        }
    }
}
