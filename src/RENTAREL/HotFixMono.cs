/*
 * Scene component that performs the coroutine-based I/O, delays and panel display for
 * HotFixManger, and passes UI button actions on to it. On Start it registers itself as the
 * manager's Com, so the manager works only after this object has started. Text reads use
 * UnityWebRequest and report failure as the string "Error"; byte reads use WWW and report failure
 * as a null array. Both deliver their results through callbacks on a later frame.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace RENTAREL
{
    public class HotFixMono : MonoBehaviour
    {
        /// <summary>
        /// Panel hidden when the update size is shown; __ShowPanelHotFix uses it without a null
        /// check.
        /// </summary>
        public GameObject panelStart;
        /// <summary>
        /// Panel that shows the update size; it needs a child named "Text" with a UI Text
        /// component.
        /// </summary>
        public GameObject panelHotFix;

        public void GetText(string pathf, Action<string> callback)
        {
            StartCoroutine(__GetText(pathf, callback));
        }

        /// <summary>
        /// Name is passed back unchanged, so a callback shared by many requests can tell which file
        /// arrived.
        /// </summary>
        public void GetPathByte(string path, string Name, Action<byte[], string> callback)
        {
            StartCoroutine(__GetPathByte(path, Name, callback));
        }


        /// <summary>
        /// Button entry points that forward to the manager's public methods.
        /// </summary>
        public void StartGame()
        {
            HotFixManger.Instance.StartGame();
        }
        public void HotFixStart()
        {
            HotFixManger.Instance.HotFixStart();
        }

        public void ShowPanelHotFix(int size)
        {
            __ShowPanelHotFix(size);
        }

        public void HotFixDowmload()
        {
            HotFixManger.Instance.DownloadRes();
        }

        public void WaitCall(System.Action action, int time )
        {
            __WaitCall(action, time);
        }

        private void Start()
        {
            // Registers this component as the manager's I/O helper; calls made before this runs
            // have no Com to use.
            HotFixManger.Instance.Com = this;
        }

        void __ShowPanelHotFix(int size)
        {
            if (panelHotFix != null)
            {
                panelStart.SetActive(false);
                panelHotFix.SetActive(true);

                // Looks up a direct child named "Text" on the hot-fix panel.
                UnityEngine.UI.Text tex = panelHotFix.transform.Find("Text").GetComponent<UnityEngine.UI.Text>();
                if (tex != null)
                {
                    string strSize = "本次更新共需要更新内容：";
                    // The size is divided by 8 and then shown in one of three forms: 4096 becomes
                    // 512, shown as "512KB"; 40960 becomes 5120, shown as "5.0MB"; results of
                    // 524288 or more are shown with two decimals and "GB".
                    size = size / 8;
                    if (size < 1024)
                    {
                        strSize = strSize + size.ToString("0") + "KB";
                    }
                    else if (size >= 1024 && size < 1024 * 512)
                    {
                        strSize = strSize + (size / 1024f).ToString("0.0") + "MB";
                    }
                    else
                    {
                        strSize = strSize + (size / (1024f * 1024)).ToString("0.00") + "GB";
                    }
                    tex.text = strSize;
                }
            }
        }

        void __WaitCall(System.Action action, int time)
        {
            if (action != null)
            {
                StartCoroutine(__IEWaitCall(action, time));
            }
        }

        IEnumerator __IEWaitCall(System.Action action, int time)
        {
            // WaitForSeconds uses scaled time, so a time scale of zero delays the call
            // indefinitely.
            yield return new WaitForSeconds(time);
            if (action != null)
            {
                action();
            }
        }

        IEnumerator __GetText(string pathf, Action<string> callback)
        {
            using (UnityWebRequest www = UnityWebRequest.Get(pathf))
            {
                yield return www.Send();
                // Show results as text
                if (www.isNetworkError == true || www.isHttpError == true)
                {
                    Debug.Log(www.error);
                    if (callback != null)
                        callback("Error");
                }
                else
                {
                    if (callback != null)
                    {
                        byte[] data = www.downloadHandler.data;
                        if (data != null && data.Length > 0)
                        {
                            //去掉BOM头
                            int offset = (data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF) ? 3 : 0;
                            string str = System.Text.Encoding.UTF8.GetString(data, offset, data.Length - offset);
                            callback(str);
                        }
                        else
                        {
                            // An empty body is reported with the same "Error" marker as a failed
                            // request.
                            callback("Error");
                        }
                    }
                }
            }
        }

        IEnumerator __GetPathByte(string path, string Name, Action<byte[], string> callback)
        {
            WWW ww = new WWW(path);
            yield return ww;
            if (string.IsNullOrEmpty(ww.error) == false)
            {
                Debug.Log(ww.error);
                callback(null, Name);
            }
            else
            {
                if (callback != null)
                {
                    callback(ww.bytes, Name);
                }
            }
            // The request is disposed only after the callback has returned.
            ww.Dispose();
        }
    }
}
