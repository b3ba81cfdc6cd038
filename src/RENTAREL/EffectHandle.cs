/*
 * Spawns visual effects and tracks them so they can be hidden together. Plain effects are loaded
 * from "Effect/" + name through ToolsManager.ResourcesLoad, kept in m_listObj, and destroyed after
 * their lifetime by a ToolsManager delayed call. Pooled effects are instead deactivated into
 * m_dicPool under their name and reused by the next request for that name. Text effects come from
 * an asset bundle through ToolsManager.ABLoadObjAsync, and tips rise and destroy themselves by a
 * tween. Init must run before any spawn.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
namespace RENTAREL
{
    public class EffectHandle
    {
        MainMono Com;

        /// <summary>
        /// Holds the effects spawned by ShowEffect and ShowEffectPool, for RemoveAtAll to hide;
        /// tips and text effects are not added.
        /// </summary>
        private List<GameObject> m_listObj;
        /// <summary>
        /// For each effect name, the inactive instances ready for reuse; a name's list exists from
        /// its first pooled request, even while empty.
        /// </summary>
        private Dictionary<string, List<GameObject>> m_dicPool;

        
        /// <summary>
        /// The tip is placed under the canvas's "Tips" child at the origin and is returned at once.
        /// </summary>
        public GameObject ShowTipsEffect(string name, Vector3 pos, string info, bool pool, Transform parent, Action<GameObject> callback = null)
        {
            return __ShowTipsEffect(name, pos, info, pool, parent, callback);
        }


        /// <summary>
        /// 播放特效
        /// </summary>
        /// <param name="name">特效名称</param>
        /// <param name="pos">播放的位置</param>
        /// <param name="lifeSeconds">存活时间s</param>
        /// <param name="pool">是否可重用使用</param>
        /// <param name="parent">父类</param>
        /// <param name="callback">返回创建的特效</param>
        /// <returns></returns>
        public GameObject ShowEffect(string name, Vector3 pos, Vector3 rota, float lifeSeconds, bool pool, Transform parent, Action<GameObject> callback = null)
        {
            return __ShowEffect(name, pos, rota, lifeSeconds, pool, parent, callback);
        }

        public GameObject ShowEffectPool(string name, Vector3 pos, Vector3 rota, float lifeSeconds, Transform parent, Action<GameObject> callback = null)
        {
            return __ShowEffectPool(name, pos, rota, lifeSeconds, parent, callback);
        }
        /// <summary>
        /// 创建带参数 的特效
        /// </summary>
        /// <param name="name"></param>
        /// <param name="pos"></param>
        /// <param name="rota"></param>
        /// <param name="lifeSeconds"></param>
        /// <param name="parent"></param>
        /// <param name="Parameter"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public GameObject ShowTextEffect(string name, Vector3 pos, Vector3 rota, float lifeSeconds, Transform parent, string Parameter, Action<GameObject> callback = null)
        {
            return __ShowTextEffect(name, pos, rota, lifeSeconds, parent, Parameter, callback);
        }
        /// <summary>
        /// 隐藏特效
        /// </summary>
        /// <param name="obj"></param>
        public void HideEffect(GameObject obj)
        {
            // Only deactivates and untracks the object; a pending ShowEffect timer still destroys
            // it later.
            RemoveMySelf(obj);
        }

        public void SetCom(MainMono com)
        {
            Com = com;
        }
        public void Init()
        {
            __Init();
        }
        public void RemoveAtAll()
        {
            __RemoveAtAll();
        }

        private GameObject __ShowTipsEffect(string name, Vector3 pos, string info, bool pool, Transform parent, Action<GameObject> callback = null)
        {
            if (parent == null)
            {
                parent = Com.m_tranEffectGroup;
            }
            string str = "Effect/" + name;

            GameObject gaObj = ToolsManager.Instance.ResourcesLoad(str, Vector3.zero, Quaternion.identity, UIManager.Instance.Com.m_tranCanvas.Find("Tips"));
            if (gaObj == null)
            {
                LogMag.Log("***********EffectLost:" + name);
                return null;
            }
            // GetComponentInChildren also checks the root and, by default, only active objects,
            // and takes the first Text it finds.
            gaObj.transform.GetComponentInChildren<Text>().text = info;
            // SetUpdate(true) lets the tween ignore Time.timeScale; it moves the tip 200 local
            // units up over 1 second and then destroys it.
            gaObj.transform.DOLocalMoveY(200, 1).SetUpdate(true).OnComplete(() => {
                ToolsManager.Instance.DestroyObj(gaObj);

            });
            if (callback != null)
            {
                callback(gaObj);
            }
            return gaObj;
        }

        private GameObject __ShowEffect(string name, Vector3 pos, Vector3 rota, float lifeSeconds, bool pool, Transform parent, Action<GameObject> callback = null)
        {
            // A lifetime of 0 or less loads nothing and returns null.
            if (lifeSeconds > 0)
            {
                if (parent == null)
                {
                    parent = Com.m_tranEffectGroup;
                }
                string str = "Effect/" + name;
                GameObject gaObj = ToolsManager.Instance.ResourcesLoad(str, pos, Quaternion.Euler(rota), parent);
                if (gaObj == null)
                {
                    LogMag.Log("***********EffectLost:" + name);
                    return null;
                }

                m_listObj.Add(gaObj);
                // The callback untracks and destroys the object, so the effect is gone rather than
                // pooled.
                ToolsManager.Instance.DelayCall(lifeSeconds, () =>
                {
                    RemoveMySelf(gaObj);
                    ToolsManager.Instance.DestroyObj(gaObj);
                });


                if (callback != null)
                {
                    callback(gaObj);
                }
                return gaObj;
            }
            return null;

        }

        private GameObject __ShowEffectPool(string name, Vector3 pos, Vector3 rota, float lifeSeconds, Transform parent, Action<GameObject> callback = null)
        {
            if (lifeSeconds > 0)
            {
                if (parent == null)
                {
                    parent = Com.m_tranEffectGroup;
                }
                string str = "Effect/" + name;
                GameObject gaObj = null;
                // Example: the first request for "Hit" finds no key, loads a new instance and
                // creates an empty list. After its lifetime the instance is deactivated into that
                // list, and the next "Hit" request takes it from index 0 instead of loading.
                if (m_dicPool.ContainsKey(name))
                {
                    if (m_dicPool[name].Count > 0)
                    {
                        gaObj = m_dicPool[name][0];
                        m_dicPool[name].Remove(gaObj);
                        // A reused instance keeps its old parent; only its position and rotation
                        // are set anew.
                        ToolsManager.Instance.SwitchObj(gaObj, true);
                        gaObj.transform.position = pos;
                        gaObj.transform.rotation = Quaternion.Euler(rota);
                    }
                    else
                    {
                        gaObj = ToolsManager.Instance.ResourcesLoad(str, pos, Quaternion.Euler(rota), parent);
                    }
                }
                else
                {
                    gaObj = ToolsManager.Instance.ResourcesLoad(str, pos, Quaternion.Euler(rota), parent);
                    List<GameObject> list = new List<GameObject>();
                    m_dicPool.Add(name, list);
                }
                if (gaObj != null)
                {
                    // A reused instance is already in m_listObj from its first spawn, so it is not
                    // added twice.
                    if (!m_listObj.Contains(gaObj))
                    {
                        m_listObj.Add(gaObj);
                    }
                    // Unscaled delay, so pooled effects return on time even while timeScale is 0;
                    // the instance stays in m_listObj while pooled.
                    ToolsManager.Instance.DelayCallUnScale(lifeSeconds, () =>
                    {
                        ToolsManager.Instance.SwitchObj(gaObj, false);
                        m_dicPool[name].Add(gaObj);
                    });
                    if (callback != null)
                    {
                        callback(gaObj);
                    }
                }
                else
                {
                    if (gaObj == null)
                    {
                        LogMag.Log("***********EffectLost:" + name);
                    }
                }

                return gaObj;
            }
            return null;
        }

        private GameObject __ShowTextEffect(string name, Vector3 pos, Vector3 rota, float lifeSeconds, Transform parent, string parameter, Action<GameObject> callback = null)
        {
            if (parent == null)
            {
                parent = Com.m_tranEffectGroup;
            }
            // The effect is created later in the callback, so the method itself returns null and
            // callers reach the effect only through callback.
            ToolsManager.Instance.ABLoadObjAsync(name, pos, Quaternion.Euler(rota), parent, (GameObject effect) => {
                // If the "Canvas/Text" child or its Text is missing, the effect is still passed to
                // callback with its text unchanged.
                Transform tranText = effect.transform.Find("Canvas/Text");
                Text text = null;
                if (tranText != null)
                {
                    text = tranText.GetComponent<Text>();
                }
                if (text!=null)
                {
                    text.text = parameter;
                }
                if (callback != null)
                {
                    callback(effect);
                }
            });

            return null;
        }


        private void RemoveMySelf(GameObject obj)
        {
            m_listObj.Remove(obj);
            obj.SetActive(false);
            obj = null;
        }

        private void __Init()
        {
            m_listObj = new List<GameObject>();
            m_dicPool = new Dictionary<string, List<GameObject>>();
        }

        private void __RemoveAtAll()
        {
            Debug.Log("全部删除特效 ");
            if (m_listObj != null && m_listObj.Count > 0)
            {
                // RemoveMySelf removes from m_listObj, so the loop walks backward.
                for (int i = m_listObj.Count - 1; i >= 0; i--)
                {
                    if (m_listObj[i] != null)
                    {
                        RemoveMySelf(m_listObj[i]);
                    }
                }
            }
            // m_dicPool is left as is, so instances already in the pool stay reusable, and a
            // pooled effect hidden here still returns to its list when its timer fires.
            m_listObj = new List<GameObject>();
        }
    }
}
