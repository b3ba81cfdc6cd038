/*
 * Loads assets from Unity AssetBundles on disk and instantiates them, caching each opened bundle
 * in ABDic under the bare file name taken from the requested path. Synchronous calls open the
 * bundle with AssetBundle.LoadFromFile and pick the asset with the same name. Asynchronous calls
 * pass a full path to Com.GetAssetBundle and use the returned bundle's mainAsset inside the
 * callback. Init must run before any load, since every load reads ABDic. SetCom must run before
 * the async or panel calls, which use Com. Panels are created under Com.m_tranCanvas and moved
 * into its "Normal" or "Tips" child.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
namespace RENTAREL
{
    public class ABHandle
    {
        /// <summary>
        /// Opened bundles keyed by bare name, with no folders and no ".assetbundle". Sync and async
        /// loads share this cache, so a bundle opened either way is reused by both. Stored values
        /// are never null, since every write here follows a null check.
        /// </summary>
        private Dictionary<string, AssetBundle> ABDic;


        /// <summary>
        /// Holds full bundle paths, not bare names, once for each load in flight; each entry is
        /// removed when its load finishes or fails.
        /// </summary>
        private List<string> loadingBundleList;

        /// <summary>
        /// Supplies GetAssetBundle for async loads and m_tranCanvas for panels; it stays null until
        /// SetCom runs.
        /// </summary>
        MainMono Com;
        public ABHandle()
        {

        }
        /// <summary>
        /// Creates the cache and the in-flight list; no load method creates them on its own.
        /// </summary>
        public void Init()
        {
            __Init();
        }
        public void RemoveAtAll()
        {
            __RemoveAtAll();
        }
        public void SetCom(MainMono com)
        {
            Com = com;
        }
        /// <summary>
        /// Synchronous: returns a new instance of the prefab named like the bundle, or null when
        /// the bundle file cannot be opened.
        /// </summary>
        public GameObject ABLoad(string str, Vector3 pos, Quaternion rota, Transform parent)
        {
            return __ABLoadObj(str, pos, rota, parent);
        }

        /// <summary>
        // 获取材质  
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public Material ABLoadMaterial(string str)
        {
            return __ABLoadType<Material>(str);
        }
        /// <summary>
        // 获取贴图 
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public Texture ABLoadTexture(string str)
        {
            return __ABLoadType<Texture>(str);
        }
        /// <summary>
        /// 加载panel 异步 
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public void ABLoadPanelAsync(string str, Action<GameObject> callback, panelLevel level = panelLevel.Normal)
        {
            __ABLoadPanelAsync(str, callback, level);
        }
        /// <summary>
        /// 加载panel 
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public GameObject ABLoadPanel(string str, panelLevel level = panelLevel.Normal)
        {
            return __ABLoadPanel(str, level);
        }
        /// <summary>
        /// 异步加载GameObject 
        /// </summary>
        /// <param name="str"></param>
        /// <param name="pos"></param>
        /// <param name="rota"></param>
        /// <param name="parent"></param>
        /// <param name="callback"></param>
        public void ABLoadObjAsync(string str, Vector3 pos, Quaternion rota, Transform parent, Action<GameObject> callback)
        {
            __ABLoadObjAsync(str, pos, rota, parent, callback);
        }
        /// <summary>
        /// 异步加载 任意 对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="str"></param>
        /// <param name="callback"></param>
        public void ABLoadAnyAsync<T>(string str, Action<T> callback) where T : UnityEngine.Object
        {
            __ABLoadAnyAsync(str, callback);
        }
        /// <summary>
        /// 检查当前bundle包是否正在加载 
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public bool CheckIsLoad(string str)
        {
            if (loadingBundleList != null)
            {
                return loadingBundleList.Contains(str);
            }
            return false;

        }
        private void __Init()
        {
            ABDic = new Dictionary<string, AssetBundle>();
            loadingBundleList = new List<string>();
        }


        private GameObject __ABLoadObj(string str, Vector3 pos, Quaternion rota, Transform parent)
        {
            str = __FromPathGetName(str);
            // A failed LoadFromFile is not cached, so the next call for that name tries the file
            // again.
            if (ABDic.ContainsKey(str) && ABDic[str] != null)
            {
                // The asset is fetched by the bundle's own name, e.g. bundle "Hero.assetbundle" is
                // asked for the asset "Hero".
                return GameObject.Instantiate(ABDic[str].LoadAsset<GameObject>(str), pos, rota, parent);
            }
            else
            {
                // Sync loads build the path with GetABReadPersistentPath, while async loads use
                // GetReadPersistentABPath; both append the bare name and ".assetbundle".
                string path = MainManager.Instance.GetABReadPersistentPath() + str + ".assetbundle";
                AssetBundle myLoadedAssetBundle = AssetBundle.LoadFromFile(path);
                if (myLoadedAssetBundle == null) return null;
                // Reached only when the name is absent, because stored values are non-null, so Add
                // does not meet an existing key.
                ABDic.Add(str, myLoadedAssetBundle);
                return GameObject.Instantiate(myLoadedAssetBundle.LoadAsset<GameObject>(str), pos, rota, parent);

            }
        }

        private void __ABLoadObjAsync(string str, Vector3 pos, Quaternion rota, Transform parent, Action<GameObject> callback)
        {
            str = __FromPathGetName(str);

            // path serves both as the entry in loadingBundleList and as the location passed to
            // Com.GetAssetBundle.
            string path = MainManager.Instance.GetReadPersistentABPath() + str + ".assetbundle";
            if (ABDic.ContainsKey(str) && ABDic[str] != null)
            {
                // On a cache hit the instance is handed to callback before this method returns.
                GameObject obj = GameObject.Instantiate(ABDic[str].mainAsset, pos, rota, parent) as GameObject;
                if (callback != null)
                {
                    callback(obj);
                }
            }
            else
            {

                // The path is listed once for each request in flight, so a second request for a
                // path already being fetched is fetched too and called back as well.
                {
                    loadingBundleList.Add(path);
                    // The delegate runs when Com delivers the bundle; str, pos, rota, parent and
                    // callback are captured as they were at the request.
                    Com.GetAssetBundle(path, delegate (AssetBundle myBundle)
                    {
                        loadingBundleList.Remove(path);
                        // A bundle cached meanwhile (by the first of two requests, or a sync load)
                        // is the one used.
                        if (ABDic.ContainsKey(str)) myBundle = ABDic[str];
                        // If no bundle arrives or it has no mainAsset, nothing is cached and
                        // callback is not invoked, so the caller gets no signal.
                        if (myBundle != null && myBundle.mainAsset != null)
                        {
                            // Indexer assignment rather than Add, so a key filled meanwhile is
                            // overwritten without throwing.
                            ABDic[str] = myBundle;
                            GameObject obj = GameObject.Instantiate(myBundle.mainAsset, pos, rota, parent) as GameObject;
                            if (callback != null)
                            {
                                callback(obj);
                            }
                        }
                    });
                }

            }


        }
        private void __ABLoadAnyAsync<T>(string str, Action<T> callback) where T : UnityEngine.Object
        {
            str = __FromPathGetName(str);
            string path = MainManager.Instance.GetReadPersistentABPath() + str + ".assetbundle";
            if (ABDic.ContainsKey(str) && ABDic[str] != null)
            {
                // The bundle's main asset itself is returned, not an instance. The as cast gives
                // null when that asset is not a T, and that null is still passed to callback.
                T obj = ABDic[str].mainAsset as T;
                if (callback != null)
                {
                    callback(obj);
                }
            }
            else
            {
                {
                    loadingBundleList.Add(path);
                    Com.GetAssetBundle(path, delegate (AssetBundle myBundle)
                    {
                        loadingBundleList.Remove(path);
                        if (ABDic.ContainsKey(str)) myBundle = ABDic[str];
                        if (myBundle != null && myBundle.mainAsset != null)
                        {
                            ABDic[str] = myBundle;
                            T obj = myBundle.mainAsset as T;
                            if (callback != null)
                            {
                                callback(obj);
                            }

                        }
                    });
                }
            }


        }

        private T __ABLoadType<T>(string str) where T : UnityEngine.Object
        {
            str = __FromPathGetName(str);
            if (ABDic.ContainsKey(str) && ABDic[str] != null)
            {
                // Object.Instantiate clones the material or texture, so each call returns an
                // independent copy that the caller can change without touching the bundle's asset.
                return GameObject.Instantiate(ABDic[str].LoadAsset<T>(str));
            }
            else
            {
                string path = MainManager.Instance.GetABReadPersistentPath() + str + ".assetbundle";
                AssetBundle myLoadedAssetBundle = AssetBundle.LoadFromFile(path);
                if (myLoadedAssetBundle == null) return null;
                ABDic.Add(str, myLoadedAssetBundle);
                return GameObject.Instantiate(myLoadedAssetBundle.LoadAsset<T>(str));

            }
        }
        private void __ABLoadPanelAsync(string str, Action<GameObject> callback, panelLevel level = panelLevel.Normal)
        {
            str = __FromPathGetName(str);
            string PathURL = MainManager.Instance.GetReadPersistentABPath() + str + ".assetbundle";
            if (ABDic.ContainsKey(str) && ABDic[str] != null)
            {
                // Created under the canvas root first. The switch then moves it into the named
                // child; any other level leaves it at the root.
                GameObject CurUIObject = GameObject.Instantiate(ABDic[str].mainAsset, Vector3.zero, new Quaternion(), Com.m_tranCanvas) as GameObject;
                switch (level)
                {
                    case panelLevel.Normal:
                        CurUIObject.transform.SetParent(Com.m_tranCanvas.Find("Normal"));
                        break;
                    case panelLevel.Tips:
                        CurUIObject.transform.SetParent(Com.m_tranCanvas.Find("Tips"));
                        break;
                    default:
                        break;
                }
                // Reset after the move because SetParent keeps the world position by default; zero
                // places the panel at its anchors in the new parent.
                CurUIObject.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                if (callback != null)
                {
                    callback(CurUIObject);
                }

            }
            else
            {

                {
                    loadingBundleList.Add(PathURL);
                    Com.GetAssetBundle(PathURL, delegate (AssetBundle myBundle)
                    {
                        loadingBundleList.Remove(PathURL);
                        if (ABDic.ContainsKey(str)) myBundle = ABDic[str];
                        if (myBundle != null && myBundle.mainAsset != null)
                        {
                            GameObject CurUIObject = null;
                            ABDic[str] = myBundle;
                            CurUIObject = GameObject.Instantiate(myBundle.mainAsset, Vector3.zero, new Quaternion(), Com.m_tranCanvas) as GameObject;
                            switch (level)
                            {
                                case panelLevel.Normal:
                                    CurUIObject.transform.SetParent(Com.m_tranCanvas.Find("Normal"));
                                    break;
                                case panelLevel.Tips:
                                    CurUIObject.transform.SetParent(Com.m_tranCanvas.Find("Tips"));
                                    break;
                                default:
                                    break;
                            }
                            CurUIObject.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                            if (callback != null)
                            {
                                callback(CurUIObject);
                            }

                        }
                        else
                        {
                            // Only this panel path logs a miss; callback is not invoked.
                            Debug.Log("UIManager __CreateBundlePanel :" + str + " is not find：the Path :" + PathURL);
                        }
                    });
                }

            }


        }

        private GameObject __ABLoadPanel(string str, panelLevel level = panelLevel.Normal)
        {
            str = __FromPathGetName(str);
            GameObject CurUIObject = null;
            if (ABDic.ContainsKey(str) && ABDic[str] != null)
            {
               // Unlike the async panel path, which uses mainAsset, this loads the asset named
               // like the bundle.
               CurUIObject = GameObject.Instantiate(ABDic[str].LoadAsset<GameObject>(str), Vector3.zero, new Quaternion(), Com.m_tranCanvas);

            }
            else
            {
                string path = MainManager.Instance.GetABReadPersistentPath() + str + ".assetbundle";
                Debug.Log("加载地址:" +path);
                AssetBundle myLoadedAssetBundle = AssetBundle.LoadFromFile(path);
                if (myLoadedAssetBundle == null) return null;
                ABDic.Add(str, myLoadedAssetBundle);
                 CurUIObject = GameObject.Instantiate(myLoadedAssetBundle.LoadAsset<GameObject>(str), Vector3.zero, new Quaternion(), Com.m_tranCanvas);

            }
            // If Find gets no "Normal" or "Tips" child, SetParent receives null and the panel
            // becomes a scene root object.
            switch (level)
            {
                case panelLevel.Normal:
                    CurUIObject.transform.SetParent(Com.m_tranCanvas.Find("Normal"));
                    break;
                case panelLevel.Tips:
                    CurUIObject.transform.SetParent(Com.m_tranCanvas.Find("Tips"));
                    break;
                default:
                    break;
            }
            CurUIObject.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            return CurUIObject;
        }

        private string __FromPathGetName(string path)
        {
            // Example: "ui/panels/Login" has its last "/" at 9, so index 10 and length 15 - 10 = 5
            // give "Login". A path with no "/" gives index 0 and is returned whole.
            int index = path.LastIndexOf("/") + 1; //得到第一个非“/” 的字符下标 ，后为 要截取的字符长度
            int lenght = path.Length - index;
            path = path.Substring(index, lenght);
            return path;
        }

        /// <summary>
        /// Does nothing, so every bundle in ABDic stays open and cached after this call.
        /// </summary>
        private void __RemoveAtAll()
        {

        }

    }
}
