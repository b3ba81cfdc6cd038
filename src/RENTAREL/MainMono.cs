/*
 * MonoBehaviour that boots the game and lends Unity services to the managers. In Start it sets
 * frame rate, orientation and vSync, and builds an audio pool. It then hands itself to the
 * MainManager, ToolsManager, DataManager and UIManager singletons before initialising each, shows
 * the main panel and starts two timer coroutines. Its Update, LateUpdate and FixedUpdate methods,
 * together with those coroutines, drive MainManager's callback channels, so nothing registered
 * there runs without this component in the scene. Its other methods start coroutines that load
 * images, button sprites and asset bundles on behalf of the managers.
 */
namespace RENTAREL
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Networking; // 用于网络请求
    using DG.Tweening;
    // 导入DOTween

    public class MainMono : MonoBehaviour
    {
        public Transform m_tranCanvas;
        public Transform m_tranEffectGroup;
        public Transform m_tranBg;
        public Transform m_tranBoxGroup;


        public RenderTexture m_renGet;
        public RenderTexture m_renWin;

        public AudioSource m_auBG;
        public AudioSource m_auFront;
        public AudioSource m_auFrontLoop;

        /// <summary>
        /// Filled by CreateAudio with AudioNumber clones of m_auFront; any list set in the
        /// Inspector is replaced.
        /// </summary>
        public List<AudioSource> m_listAudio;
        public int AudioNumber;

        public TextAsset m_txtDataName;
        public TextAsset m_txtDataIcon;

        public Camera UICamera;

        public Color[] defaultHouseBgColor;

        public void ReadPictrue(int index, RawImage raw)
        {
            __ReadPictrue(index, raw);
        }

        /// <summary>
        /// callback receives the downloaded texture typed as object; on any error it is never
        /// called.
        /// </summary>
        public void ReadNetImage(string pathf, Action<object> callback)
        {
            StartCoroutine(LoadImage(pathf, callback));
        }

        public void ReadWinPictrue(RawImage raw)
        {
            __ReadWinPictrue(raw);
        }

        public void ReadNetImage2(string pathf, Vector2 size, RawImage raw)
        {
            StartCoroutine(__ReadNetImage2(pathf, size, raw));

        }


        public void CheckSDKButton(Button button, string url)
        {
            StartCoroutine(CheckSDKButtonCoroutine(button, url));
        }


        /// <summary>
        /// vSyncCount must be 0 for targetFrameRate to take effect. The managers are initialised
        /// before the timer coroutines start, so the first ticks find MainManager's dictionaries
        /// ready.
        /// </summary>
        void Start()
        {
            PlayerPrefs.GetInt("MyBest");


            Application.targetFrameRate = 60;
            Screen.orientation = ScreenOrientation.Portrait;
            QualitySettings.vSyncCount = 0;
            CreateAudio();
            // SetComponent comes before Init because MainManager.Init hands Com to every handle.
            MainManager.Instance.SetComponent(this);
            MainManager.Instance.Init();

            ToolsManager.Instance.SetComponent(this);
            ToolsManager.Instance.Init();

            DataManager.Instance.SetComponent(this);
            DataManager.Instance.Init();


      
            UIManager.Instance.SetComponent(this);
            UIManager.Instance.Init();
            UIManager.Instance.ShowPanel<Panel_Main>(panelLevel.Normal); //main
   
            StartCoroutine(OnOneSecond());
            StartCoroutine(OnFixedTimeSecond());
            ToolsManager.Instance.PlayBgAudio(0, false);









        }

        /// <summary>
        /// 物理 固定刷新
        /// </summary>
        private void FixedUpdate()
        {
            MainManager.Instance.InvokeFixedUpdate();
        }
        /// <summary>
        /// 自定义 刷新在update后
        /// </summary>
        private void LateUpdate()
        {
            MainManager.Instance.InvokeLastUpdate();
        }
        /// <summary>
        /// 游戏 刷新主逻辑
        /// </summary>
        private void Update()
        {
            MainManager.Instance.InvokeUpdate();
            // The Q key restarts the level after this frame's update callbacks have run.
            if(Input.GetKeyDown(KeyCode.Q))
                MainManager.Instance.RestartGame();
        }
        IEnumerator OnOneSecond()
        {
            while (true)
            {
                // The wait comes first, so the first tick arrives one second after Start;
                // WaitForSeconds uses scaled time, so ticks slow or stop with Time.timeScale.
                yield return new WaitForSeconds(1);
                MainManager.Instance.InvokeOneSecond();

            }
        }
        IEnumerator OnFixedTimeSecond()
        {
            while (true)
            {
                // About twenty ticks a second, but never more than one per frame, because a
                // coroutine resumes at most once per frame.
                yield return new WaitForSeconds(0.05f);
                MainManager.Instance.InvokeFixedTime();

            }
        }
        private void __ReadPictrue(int index, RawImage raw)
        {
            // A bundled picture wins; the file in persistent data is tried only when none is
            // found.
            if (__GetHouseDefault(index, raw)) return;

            // Example: index 40 reads the file House40.jpg in the persistent data folder.
            var imageUrl = "file:///" + Application.persistentDataPath + "/House" + index + ".jpg";
      
            StartCoroutine(LoadImage(imageUrl, raw));
        }
        bool __GetHouseDefault(int index, RawImage raw)
        {
            // Example: index 5 loads LobbyPicture/house5, while index 37 or above returns false at
            // once. raw is assigned even when the load fails, so its texture is null until the
            // file download finishes.
            if (index <= 36)//大于36转储下载
            {
                var _initHouseLogo = Resources.Load("LobbyPicture/house" + index)as Texture;
                if (raw != null)
                {
                    raw.texture = _initHouseLogo;
                }
                if (_initHouseLogo != null) return true;
                return false;
            }
            return false;
        }

        private void __ReadWinPictrue(RawImage raw)
        {
            var imageUrl = "file:///" + Application.persistentDataPath + "/Win.jpg";
            StartCoroutine(LoadImage(imageUrl, raw));
        }

        // 异步下载并设置图片
        public IEnumerator LoadImage(string path, RawImage raw)
        {
            // There are three outcomes: an error sets the fallback texture from Resources, a
            // finished download sets the downloaded texture, and anything else also sets the
            // fallback. When raw is null nothing is set.
            using (WWW www = new WWW(path))
            {

                yield return www;

                if (www.error != null)
                {
                    if (raw != null)
                    {
                        var lose = Resources.Load("Default/6666667")as Texture;
                        raw.texture = lose;

                    }

                }
                else if (www.isDone)
                {
                    if (raw != null)
                    {
                        raw.texture = www.texture;

                    }
                }
                else
                {
                    if (raw != null)
                    {
                        var lose = Resources.Load("Default/6666667")as Texture;
                        raw.texture = lose;

                    }
                }
            }


        }


        /// <summary>
        /// ReadNetImage uses this overload because its second argument is an Action&lt;object&gt;;
        /// failures produce no log and no callback.
        /// </summary>
        IEnumerator LoadImage(string pathf, Action<object> callback)
        {
            using (WWW www = new WWW(pathf))
            {

                yield return www;

                if (www.error == null && www.isDone)
                {
                    if (callback != null)
                    {
                        callback.Invoke(www.texture);

                    }
                }
            }



        }

        /// <summary>
        /// Texture2D.LoadImage resizes the texture to the picture's own dimensions, so size only
        /// sets the initial allocation. On a network or HTTP error only a log is written, and the
        /// image keeps its texture.
        /// </summary>
        private IEnumerator __ReadNetImage2(string pathf, Vector2 size, RawImage raw)
        {
            using (UnityWebRequest www = UnityWebRequest.Get(pathf))
            {
                // 发送请求并等待响应
                yield return www.Send();

                if (www.isNetworkError || www.isHttpError)
                {
                    LogMag.Log(www.error);
                }
                else
                {
                    int width = (int)size.x;
                    int height = (int)size.y;
                    var imageP = www.downloadHandler.data;

                    Texture2D texture = new Texture2D(width, height);
                    texture.LoadImage(imageP);

                    yield return new WaitForSeconds(0.01f);
                    raw.texture = texture;
                    yield return new WaitForSeconds(0.01f);
                    Resources.UnloadUnusedAssets();
      
                }
            }
        }
        private void CreateAudio()
        {
            m_listAudio = new List<AudioSource>();
            // An AudioNumber of 0 or less leaves the list empty; each clone copies m_auFront's
            // settings and is parented under this object.
            for (int i = 0; i < AudioNumber; i++)
            {
                GameObject go = GameObject.Instantiate(m_auFront.gameObject);
                if (go != null)
                {
                    AudioSource au = go.GetComponent<AudioSource>();
                    go.transform.SetParent(this.transform);
                    m_listAudio.Add(au);
                }
            }
        }
        /// <summary>
        /// The button must carry an Image component. It is shown only after its sprite, pivoted at
        /// the centre and sized natively, is in place; a failed download leaves it as it is.
        /// </summary>
        private IEnumerator CheckSDKButtonCoroutine(Button button, string url)
        {
            WWW targetFile = new WWW(url);
            // Checks once per frame until the request finishes, whether it succeeds or fails.
            yield return new WaitUntil(() => targetFile.isDone);
            if (!string.IsNullOrEmpty(targetFile.error))
            {
                targetFile.Dispose();
                yield break;
            }
            Texture2D texture = targetFile.texture;
            Sprite sprite = Sprite.Create(targetFile.texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            targetFile.Dispose();
            var image = button.GetComponent<Image>();
            image.sprite = sprite;
            image.SetNativeSize();


            if (!button.gameObject.activeInHierarchy)
            {
                button.gameObject.SetActive(true);
            }

        }

        public void GetAssetBundle(string path, System.Action<AssetBundle> callback)
        {
            StartCoroutine(__GetAssetBundle(path, callback));
        }

        /// <summary>
        /// The request is disposed on every path. When callback is null or CheckIsLoad rejects the
        /// path, the bundle bytes are never read and the callback is not called.
        /// </summary>
        IEnumerator __GetAssetBundle(string path, System.Action<AssetBundle> callback)
        {
            WWW bundle = new WWW(path);
      
            yield return bundle;
            if (callback != null)
            {
                if (ToolsManager.Instance.CheckIsLoad(path))
                {

                    var bytes = bundle.bytes;
                    AssetBundle assetBundle = null;
                    // If LoadFromMemory throws, the error is logged and the callback still runs
                    // with null, so callers must handle a null bundle.
                    try
                    {
                        assetBundle = AssetBundle.LoadFromMemory(bytes);

                    }
                    catch
                    {
                        LogMag.Log("加载资源出错:"+ path);
                    }

                    callback(assetBundle);

                }
            }
            bundle.Dispose();

        }


    }
}
