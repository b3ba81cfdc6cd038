/*
 * Creates, caches and shows UI panels by type, keyed by the type's full name in a static
 * dictionary, so each panel type exists at most once and later ShowPanel calls reuse it. Panels
 * are created from Resources prefabs under the Normal or Tips child of the MainMono canvas.
 * SetComponent must provide that canvas before any panel is created. HidePanel destroys a panel
 * and drops it from the cache, so the next show builds a fresh one. The class also draws an
 * integer as a row of digit images loaded asynchronously.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RENTAREL
{
    /// <summary>
    /// UI管理器
    /// </summary>
    public class UIManager
    {
        /// <summary>
        /// 面板的列表
        /// </summary>
        private static Dictionary<string, BasePanel> m_dicPanelList = new Dictionary<string, BasePanel>();

        /// <summary>
        /// Must be set through SetComponent before use: panels receive it when first created, and
        /// the canvas is read from it.
        /// </summary>
        public MainMono Com;

        /// <summary>
        /// 当前界面的遮罩对象
        /// </summary>
        private GameObject m_panelShadow;

        /// <summary>
        /// 单例模式
        /// </summary>
        private static UIManager instance;

        public void Init(){ 

        }

        public void RemoveAtAll()
        {

        }

        /// <summary>
        /// 设置组件属性
        /// </summary>
        /// <param name="com"></param>
        public void SetComponent(MainMono com)
        {
            Com = com;
        }

        #region 主要方法

        /// <summary>
        /// 显示的方法
        /// </summary>
        /// <typeparam name="T">要显示的面板</typeparam>
        /// <param name="level">要展示的面板需要展示的等级，默认为普通界面</param>
        /// <returns></returns>
        public T ShowPanel<T>(panelLevel level = panelLevel.Normal) where T : BasePanel, new()
        {
            //注意：当我怎么延伸时，需要在工厂中进行添加
            //可以完成对特定界面的处理
            __ShowPanelHandle<T>();

            // The level matters only when the panel is first created; a cached panel keeps the
            // layer it was built on.
            return __ShowPanel<T>(level);
        }

        /// <summary>
        /// 销毁面板
        /// </summary>
        public void HidePanel<T>() where T : BasePanel, new()
        {
            __HidePanel<T>();
        }

        /// <summary>
        /// 获得界面组件
        /// </summary>
        /// <returns></returns>
        public T GetPanel<T>() where T : BasePanel, new()
        {
            return __GetPanel<T>();
        }

        /// <summary>
        /// 创建界面
        /// </summary>
        /// <param name="str">界面的名字</param>
        /// <param name="level">显示的层级</param>
        /// <returns>创建的界面</returns>
        public GameObject CreatePanel(string str, panelLevel level = panelLevel.Normal)
        {
            return __CreatePanel(str, level);
        }

        /// <summary>
        /// 用图片显示数字
        /// </summary>
        /// <param name="trans">父节点</param>
        /// <param name="num">展示数字</param>
        public void ShowPictrueNum(Transform trans, int num)
        {
            __ShowPictrueNum(trans, num);
        }

        /// <summary>
        /// 设置遮罩是否可用
        /// </summary>
        /// <param name="active">true为可用，false 为不可用</param>
        public void SetShadowActive(bool active)
        {
            __SetShadowActive(active);
        }

        public void CheckTaskSchedule()
        {
            __CheckTaskSchedule();
        }

        public void CheckOnlineRedHD()
        {
            __CheckOnlineRedHD();
        }

        /// <summary>
        /// 重置ui
        /// </summary>
        public void ResetAtAll()
        {
            __ResetAtAll();
        }

        public void BtnFireTimeClick()
        {
            __BtnFireTimeClick();
        }

        #endregion

        #region 辅助方法

        /// <summary>
        /// 创建界面
        /// </summary>
        /// <param name="str">界面的名字</param>
        /// <param name="level">显示的层级</param>
        /// <returns>创建的界面</returns>        
        private GameObject __CreatePanel(string str, panelLevel level = panelLevel.Normal)
        {
            //创建panel
            Object panelPrefab = Resources.Load(str);
            GameObject panelClone = null;
            if (panelPrefab != null)
            {
                // The clone is first placed under the canvas and then moved to its layer child. A
                // level that matches neither case stays directly under the canvas.
                panelClone = Object.Instantiate(panelPrefab, Vector3.zero, new Quaternion(), Com.m_tranCanvas) as GameObject;
                switch (level)
                {
                    // SetParent without a second argument keeps the world position, which is why
                    // the anchored position is reset to zero afterwards.
                    case panelLevel.Normal: panelClone.transform.SetParent(Com.m_tranCanvas.Find("Normal")); break;
                    case panelLevel.Tips: panelClone.transform.SetParent(Com.m_tranCanvas.Find("Tips")); break;
                }

                panelClone.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            }
            else
            {
                // A missing prefab only logs and returns null, so callers must check the result.
                LogMag.Log("UIManager __Createpanel :" +str +" is not find");
            }
            return panelClone;
        }

        /// <summary>
        /// 显示面板
        /// </summary>
        /// <param name="level">面板级别</param>
        /// <returns>显示的面板</returns>
        private T __ShowPanel<T>(panelLevel level = panelLevel.Normal) where T : BasePanel, new()
        {
            //判断是否存在面板
            System.Type type = typeof(T);

            //存在直接显示并返回
            if (m_dicPanelList.ContainsKey(type.ToString()))
            {
                BasePanel panel = m_dicPanelList[type.ToString()];
                // A cached panel is reactivated only when its GameObject exists and is inactive.
                // OnShow runs on every show, not just the first.
                if (panel != null && panel.m_myGo != null && !panel.m_myGo.activeSelf)
                {
                    panel.m_myGo.SetActive(true);
                }

                panel.OnShow();


                return panel as T;
            }

            //不存在，则则创建面板
            //创建面板
            T panel2 = new T();
            // The order is SetCom, then Create, then OnShow, and only after that is the panel
            // cached.
            panel2.SetCom(Com);
            panel2.Create(level);
            //显示资源
            panel2.OnShow();

            // Dictionary.Add would throw on a duplicate key, but the key was checked above.
            m_dicPanelList.Add(type.ToString(), panel2);
            return panel2;
        }

        /// <summary>
        /// 销毁面板
        /// </summary>
        private void __HidePanel<T>() where T : BasePanel, new()
        {
            //1.判断是否有此面板
            string panelName = typeof(T).ToString();

            //2.存在，则销毁
            if (m_dicPanelList.ContainsKey(panelName))
            {
                //销毁面板
                m_dicPanelList[panelName].DestroyMyself();
                // The entry is set to null and then removed, so no stale reference stays in the
                // static cache.
                m_dicPanelList[panelName].RemoveAtAll();
                m_dicPanelList[panelName] = null;
                m_dicPanelList.Remove(panelName);
            }
        }

        /// <summary>
        /// 获得界面组件
        /// </summary>
        /// <returns></returns>
        public T __GetPanel<T>(T t=null) where T : BasePanel, new()
        {
            //1.判断是否有此面板
            System.Type type = typeof(T);

            //2.存在，则返回
            if (m_dicPanelList.ContainsKey(type.ToString()))
            {
                // Returns null when the type was never shown or has been hidden; this method never
                // creates a panel.
                return m_dicPanelList[type.ToString()] as T;
            }

            //3.不存在，返回null
            return null;
        }

        /// <summary>
        /// 展示之前处理方法
        /// </summary>
        private void __ShowPanelHandle<T>() where T : BasePanel, new()
        {
            string panelName = typeof(T).ToString();

            // Both names belong to a namespace other than RENTAREL, and both branches are empty,
            // so this step changes no panel.
            if (panelName == "proEscapeMasters.PanelRaffle")
            {
            }
            else if(panelName == "proEscapeMasters.PanelTreasureChest")
            {
            }
            
        }

        /// <summary>
        /// 设置遮罩是否可用
        /// </summary>
        /// <param name="active">true为可用，false 为不可用</param>
        private void __SetShadowActive(bool active)        
        {
           
        }

        /// <summary>
        /// 重置ui
        /// </summary>
        private void __ResetAtAll()
        {
        }

        private void __CheckTaskSchedule()
        {

        }

        private void __CheckOnlineRedHD()
        {

        }


        /// <summary>
        /// 用图片显示数字
        /// </summary>
        /// <param name="trans">父节点</param>
        /// <param name="num">展示数字</param>
        private void __ShowPictrueNum(Transform trans, int num)
        {
            // Child transforms are digit slots in hierarchy order, and the number is right-aligned
            // into the last slots. With 5 slots and num 42 the offset is 3, so digits go to slots
            // 3 and 4. Slots 0 to 2 are hidden.
            List<RawImage> rawList = new List<RawImage>();
            // A negative number keeps its minus sign in numStr, which then takes a slot and a
            // texture path of its own.
            string numStr = num.ToString();

            // Every child counts as a slot, even one without a RawImage; such a slot holds null in
            // the list.
            foreach (Transform item in trans)
            {
                RawImage raw = item.GetComponent<RawImage>();
                rawList.Add(raw);
            }

            // More digits than slots gives a negative offset and leaves the display unchanged
            // apart from the log message.
            int offset = rawList.Count - numStr.Length;
            if (offset >= 0)
            {
                for (int i = 0; i < offset; i++)
                {
                    rawList[i].gameObject.SetActive(false);
                }
                for (int i = 0; i < numStr.Length; i++)
                {
                    if (rawList.Count > i + offset)
                    {
                        if(rawList[i + offset] != null)
                        {
                            rawList[i + offset].gameObject.SetActive(true);
                            // The slot index is copied into a local so each asynchronous callback
                            // writes to its own slot after the loop has moved on.
                            int index = i + offset;
                            // Each digit character names its texture, so 42 loads Num/4 and Num/2.
                            // Textures arrive later, so a slot may briefly show its old image.
                            ToolsManager.Instance.ABLoadAnyAsync<Texture>("Num/" + numStr[i], (img) =>
                            {
                                rawList[index].texture = img;
                            });
                        }
                        
                    }
                }
            }
            else
            {
                LogMag.Log("位数不够");
            }
        }

        private void __BtnFireTimeClick()
        {
            // Forwards only when Panel_Main is cached; otherwise the click has no effect.
            Panel_Main panelMain = __GetPanel<Panel_Main>();
            if (panelMain != null)
            {
                panelMain.BtnFireTimeClick();
            }

        }
        #endregion

        /// <summary>
        /// 关于UIManager可以直接调用的方法
        /// </summary>
        public static UIManager Instance
        {
            get
            {
                // Created on first access; the constructor is private, so this property is the
                // only way to get an instance.
                if (instance == null)
                {
                    instance = new UIManager();
                }
                return instance;
            }
        }

        private UIManager()
        {

        }
    }
}
