/*
 * Base for UI panels: a subclass sets its resource path with ABpath, and Create asks UIManager for
 * the panel object, then runs the init, show and event hooks in that order. Subclasses override
 * the protected hooks; DestroyMyself runs _OnDestroy and destroys the object.
 */
using UnityEngine;

namespace RENTAREL
{
    public class BasePanel : IBasePanel
    {
        public GameObject m_myGo;         //属于我的GameObject
        public Transform m_myTran;        //属于我的Transform

        protected MainMono Com;           //拥有的MainMono组件
        protected string m_path;          //属于我的路徑
        protected panelLevel m_level;     //属于我的层

        public void ABpath(string str)
        {
            m_path = str;
        }
        public void SetLevel(panelLevel _level)
        {
            m_level = _level;
        }
        /// <summary>
        /// m_path must already be set, which subclasses do in their constructors; the level
        /// argument is passed straight to UIManager.
        /// </summary>
        public void Create(panelLevel _level)
        {
            __CreateMyself(m_path, _level);
        }
        public void RemoveAtAll()
        {
            _RemoveAtAll();
        }
        public void DestroyMyself()
        {
            _DestroyMyself();
        }
        public void SetCom(MainMono com)
        {
            Com = com;
        }

        //-------------------------外界调用的API-------------------------//

        public void OnShow()
        {
            _OnShow(); 
        }

        //-----------------------------------------------//

        /// <summary>
        /// 保护方法
        /// </summary>
        /// <param name="str"></param>
        protected virtual void __CreateMyself(string str, panelLevel level)
        {
            // The object is made only while m_myGo is null, so a repeated Create reuses it but
            // still runs all three hooks again.
            if (m_myGo == null)
            {
                m_myGo = UIManager.Instance.CreatePanel(str, level);
                if (m_myGo != null)
                {
                    m_myTran = m_myGo.transform;
                }
            }
            if (m_myGo != null)
            {
                // _OnInit runs first because subclasses look up child components there before
                // _OnShow and _AddEvent use them.
                _OnInit();
                _OnShow();
                _AddEvent();
            }
        }
        protected virtual void _OnInit()
        {

        }
        protected virtual void _OnShow()
        {

        }
        protected virtual void _RemoveAtAll()
        {

        }
        protected virtual void _AddEvent()
        {

        }
        protected virtual void _OnDestroy()
        {

        }
        protected virtual void _DestroyMyself()
        {
            // The hook runs before Destroy so it can still reach the object; clearing m_myGo
            // afterwards lets the next Create build a fresh one.
            _OnDestroy();
            GameObject.Destroy(m_myGo);
            m_myGo = null;
        }
    }
}
