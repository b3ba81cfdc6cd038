/*
 * Runs delayed callbacks. DelayCall and DelayCallUnScale each return a strDelay record whose
 * delayTime counts down in __Update, using scaled or unscaled frame time respectively. The
 * constructor calls __Init, which passes __Update to MainManager.RegisterUpdate, so a MainManager
 * instance must exist when a DelayHandle is built. When a record reaches zero its callback runs
 * once, and the record is dropped after both lists are walked. RemoveDelay cancels a record by
 * reference before it fires.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENTAREL
{
    public class DelayHandle
    {
        private List<strDelay> m_list;

        /// <summary>
        /// Timers counted with Time.unscaledDeltaTime, so they keep running while Time.timeScale is
        /// 0.
        /// </summary>
        private List<strDelay> m_listUnScale;
        /// <summary>
        /// Fired timers, collected during the pass and removed afterwards by reference, so the
        /// iteration indexes stay valid and a callback may cancel timers or clear the lists.
        /// </summary>
        private List<strDelay> m_listDelete;

        /// <summary>
        /// Plays the same role as m_listDelete for the unscaled list.
        /// </summary>
        private List<strDelay> m_listDeleteUnScale;

        public DelayHandle()
        {
            __Init();
        }
        public void RemoveAtAll()
        {
            __RemoveAtAll();
        }
        #region 计时器
        /// <summary>
        /// 延迟执行 (缩放尺寸受影响)
        /// </summary>
        /// <param name="time"></param>
        /// <param name="callback"></param>
        public strDelay DelayCall(float time, Action callback)
        {
            return __DelayCall(time, callback);
        }
        /// <summary>
        /// 延迟执行 (缩放尺寸不受影响)
        /// </summary>
        /// <param name="time"></param>
        /// <param name="callback"></param>
        public strDelay DelayCallUnScale(float time, Action callback)
        {
            return __DelayCallUnScale(time, callback);
        }
        /// <summary>
        /// 删除某个延迟类
        /// </summary>
        /// <param name="data"></param>
        public void RemoveDelay(strDelay data)
        {
            __RemoveDelay(data);
        }
        /// <summary>
        /// 查看当前有多少延迟类
        /// </summary>
        public void ShowDelayLog()
        {
            __ShowDelayLog();
        }
        private void __Init()
        {
            m_list = new List<strDelay>();
            m_listUnScale = new List<strDelay>();
            MainManager.Instance.RegisterUpdate(__Update);
        }

        private void __Update()
        {
            // Count is reread on every pass, so a timer that a callback adds here is reached later
            // in this same loop and loses this frame's time too.
            for (int i = 0; i < m_list.Count; i++)
            {
                if (m_list[i] != null)
                {
                    // Example: a delay of 0.5 with frames of 0.2 reads 0.3, 0.1, then -0.1, and
                    // fires on the third update; a delay of 0 or less fires on the first.
                    m_list[i].delayTime -= Time.deltaTime;
                    // A record created with a null callback never fires and stays in the list
                    // until RemoveDelay or RemoveAtAll drops it.
                    if (m_list[i].delayTime <= 0 && m_list[i].callback != null)
                    {
                        strDelay data = m_list[i];
                        data.callback();
                        // Clearing the callback keeps it from firing twice before the deferred
                        // Remove runs.
                        data.callback = null;
                        if (m_listDelete == null)
                        {
                            m_listDelete = new List<strDelay>();
                        }
                        m_listDelete.Add(data);


                    }
                }

            }
            for (int i = 0; i < m_listUnScale.Count; i++)
            {
                if (m_listUnScale[i] != null)
                {
                    m_listUnScale[i].delayTime -= Time.unscaledDeltaTime;
                    if (m_listUnScale[i].delayTime <= 0 && m_listUnScale[i].callback != null)
                    {
                        strDelay data = m_listUnScale[i];
                        data.callback();
                        data.callback = null;
                        if (m_listDeleteUnScale == null)
                        {
                            m_listDeleteUnScale = new List<strDelay>();
                        }
                        m_listDeleteUnScale.Add(data);

                    }
                }
            }
            if (m_listDelete != null)
            {
                // Removes each fired timer wherever the callbacks have left it; one that a
                // callback already removed, or cleared with the list, is simply not found.
                for (int j = m_listDelete.Count - 1; j >= 0; j--)
                {
                    m_list.Remove(m_listDelete[j]);
                    // After the last removal the list goes back to null, so the next fired timer
                    // starts a fresh one.
                    if (j == 0)
                    {
                        m_listDelete = null;
                    }
                }
            }
            if (m_listDeleteUnScale != null)
            {

                for (int j = m_listDeleteUnScale.Count - 1; j >= 0; j--)
                {
                    m_listUnScale.Remove(m_listDeleteUnScale[j]);
                    if (j == 0)
                    {
                        m_listDeleteUnScale = null;
                    }

                }
            }
        }

        private void __RemoveAtAll()
        {
            // Swaps in fresh lists, so records handed out earlier are no longer counted down and
            // their callbacks never run.
            m_list = new List<strDelay>();
            m_listUnScale = new List<strDelay>();
            m_listDelete = new List<strDelay>();
            m_listDeleteUnScale = new List<strDelay>();

        }

        private strDelay __DelayCall(float time, Action callback)
        {
            if (m_list == null)
            {
                m_list = new List<strDelay>();
            }
            strDelay Data = new strDelay();
            // A random number in 0 to 100, or 100 to 200 for unscaled timers, that may repeat. It
            // only appears in ShowDelayLog, and nothing looks timers up by it.
            Data.name = UnityEngine.Random.Range(0f, 100f).ToString();
            Data.delayTime = time;
            Data.callback = callback;
            m_list.Add(Data);
            return Data;
        }

        private strDelay __DelayCallUnScale(float time, Action callback)
        {
            if (m_listUnScale == null)
            {
                m_listUnScale = new List<strDelay>();
            }
            strDelay Data = new strDelay();
            Data.name = UnityEngine.Random.Range(100f, 200f).ToString();
            Data.delayTime = time;
            Data.callback = callback;
            m_listUnScale.Add(Data);
            return Data;
        }

        /// <summary>
        /// Removes the record from whichever list holds it. A null record, or one already fired and
        /// dropped, changes nothing.
        /// </summary>
        private void __RemoveDelay(strDelay data)
        {
            if (data != null)
            {
                if (m_list != null)
                {
                    if (m_list.Contains(data))
                    {
                        m_list.Remove(data);
                    }
                }

                if (m_listUnScale != null)
                {
                    if (m_listUnScale.Contains(data))
                    {
                        m_listUnScale.Remove(data);
                    }
                }
            }

        }

        /// <summary>
        /// Logs only the scaled timers.
        /// </summary>
        private void __ShowDelayLog()
        {
            if (m_list != null)
            {
                string str = "";
                for (int i = 0; i < m_list.Count; i++)
                {
                    str += "   当前索引:" + i + "  前名:" + m_list[i].name + "   时间:" + m_list[i].delayTime;
                }
                LogMag.Log("总长度:" + m_list.Count + "延迟日志:" + str);
            }



        }

        #endregion
    }


    /// <summary>
    /// 延迟创建的类
    /// </summary>
    public class strDelay
    {
        public string name;
        /// <summary>
        /// Seconds left; it can end up to one frame's time below zero when the timer fires.
        /// </summary>
        public float delayTime;
        public Action callback;
    }
}
