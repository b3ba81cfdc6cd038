using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using RENTAREL;

namespace Network {
    /// <summary>
    /// Posts RankingsSingleton's JSON requests. Each post runs as a coroutine on this object, so it
    /// stops when the object is deactivated or destroyed.
    /// </summary>
    public class NetMono : MonoBehaviour
    {
        /// <summary>
        /// The callback gets the reply's text, or "" when the request failed.
        /// </summary>
        public void PostDataCoroutine(string url, string json, Action<string> callback)
        {
            StartCoroutine(__PostData(url, json, callback));
        }

        IEnumerator __PostData(string url, string json, Action<string> callback)
        {
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers["Content-Type"] = "application/json";
            using (WWW www = new WWW(url, Encoding.UTF8.GetBytes(json), headers))
            {
                yield return www;
                string str = "";
                if (string.IsNullOrEmpty(www.error))
                {
                    str = www.text;
                }
                else
                {
                    LogMag.Log("NetMono __PostData error:" + www.error);
                }
                if (callback != null)
                {
                    callback.Invoke(str);
                }
            }
        }
    }
}
