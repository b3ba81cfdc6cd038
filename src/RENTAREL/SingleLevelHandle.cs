/*
 * Collects the enemy points and coin pool positions of the active stage layout, and clears the
 * scene when a stage ends. __InitInfo finds the layout by the name "Lv_" plus currentLV and
 * expects every direct child to contain both an EnemyPosList and a CoinPoolPosList child.
 * __ExitGame removes everything through MainManager and then asks Unity to free unused assets.
 */
using System.Collections.Generic;
using UnityEngine;
using RENTAREL;

namespace RENTAREL
{
    /// <summary>
    /// 单个关卡游戏中处理
    /// </summary>
    public class SingleLevelHandle
    {
        public List<Transform> m_AllNomalTransList;

        public List<Transform> GetAllNomalTransList()
        {
            // Returns the live list, not a copy, and returns null until __InitInfo has run.
            return m_AllNomalTransList;
        }

        #region 内容

        //外部组件引用
        private MainMono Com;
        //初始化节点
        private Transform m_LvTrans;
        //固定敌人出生点
        private List<GameObject> m_FuGroupList;
        //金币池金币数量
        private List<int> m_CoinPool_CoinCountList;
        //金币池位置
        private List<Vector3> m_CoinPoolPosList;
        #endregion

        #region 外部方法
        /// <summary>
        /// 设置外部组件
        /// </summary>
        /// <param name="com"></param>
        public void SetCom(MainMono com)
        {
            __SetCom(com);
        }

        public void Init()
        {
            __Init();
        }

        public void EnterGame(int level)
        {
            __EnterGame(level);
        }

        public void ExitGame()
        {
            __ExitGame();
        }

        public void RemoveAtAll()
        {
            __RemoveAtAll();
        }
        #endregion

        #region 内部处理
        private void __Init()
        {
        }

        private void __EnterGame(int level)
        {
        }

        #region 固定节点方法
        

        /// <summary>
        /// 初始化级别的基础信息
        /// </summary>
        private void __InitInfo()
        {
            // All four lists are recreated, so points from an earlier stage never carry over.
            // m_FuGroupList and m_CoinPool_CoinCountList are left empty here.
            m_AllNomalTransList = new List<Transform>();
            m_FuGroupList = new List<GameObject>();
            m_CoinPool_CoinCountList = new List<int>();
            m_CoinPoolPosList = new List<Vector3>();

            //存放节点的父节点下面的子节点为最终关卡的节点
            m_LvTrans = GameObject.Find("Lv_" + MainManager.Instance.GetGameData().currentLV).transform;
            foreach (Transform trans in m_LvTrans)
            {
                // Transform.Find matches direct children by name. A missing EnemyPosList or
                // CoinPoolPosList gives null, and the loop below then throws.
                Transform tranPos = trans.Find("EnemyPosList");

                for (int i = 0; i < tranPos.childCount; i++)
                {
                    //判断是否激活
                    if (tranPos.GetChild(i).gameObject.activeInHierarchy)
                    {
                        // Only active points are kept. Each one is shrunk to zero scale, so it
                        // stays in the hierarchy but cannot be seen.
                        m_AllNomalTransList.Add(tranPos.GetChild(i));
                        tranPos.GetChild(i).localScale = Vector3.zero;
                    }
                }

                Transform tran = trans.Find("CoinPoolPosList");

                for (int i = 0; i < tran.childCount; i++)
                {
                    if (tran.GetChild(i).gameObject.activeInHierarchy)
                    {
                        // Coin pools keep world positions rather than transforms, fixed at the
                        // moment of this call.
                        m_CoinPoolPosList.Add(tran.GetChild(i).position);
                    }
                }

            }

        }
        #endregion

        private void __ExitGame()
        {
            //移除一切，销毁一切，为进入下一关做准备
            MainManager.Instance.RemoveAtAll();

            //清理内存
            Resources.UnloadUnusedAssets();
            // Resources.UnloadUnusedAssets starts an asynchronous operation that is not awaited,
            // so this collection can run before unloading finishes.
            System.GC.Collect();
        }
        /// <summary>
        /// 设置
        /// </summary>
        /// <param name="com"></param>
        private void __SetCom(MainMono com)
        {
            Com = com;
        }

        private void __RemoveAtAll()
        {

        }


        #endregion 
    }
}
