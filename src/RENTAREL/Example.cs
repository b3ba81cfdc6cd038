/*
 * Stores a MainMono reference given through SetCom and exposes Init and RemoveAtAll, which forward
 * to private methods that register no listeners and release nothing, so calling them does nothing
 * beyond storing that reference.
 */
using UnityEngine;
using DG.Tweening;

namespace RENTAREL
{
    /// <summary>
    /// 逻辑处理
    /// </summary>
    public class Example
    {
        private MainMono Com;

        #region 对外方法API

        /// <summary>
        /// 设置外部组件
        /// </summary>
        /// <param name="com"></param>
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


        #endregion

        #region 底层实现方法

        /// <summary>
        /// 初始化一些基础性的信息
        /// </summary>
        private void __Init()
        {
            __AddEvent();
        }

        /// <summary>
        /// 添加事件监听
        /// </summary>
        private void __AddEvent()
        {

        }

        private void __RemoveAtAll()
        {
        }

        #endregion
    }
}
