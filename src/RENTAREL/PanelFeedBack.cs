/*
 * Feedback form with title and description fields: both Submit and Close clear the fields and hide
 * the panel, Submit first showing a confirmation toast.
 */
using UnityEngine;
using UnityEngine.UI;
using AndroidInvoke;
using LitJson;

namespace RENTAREL
{
    public class PanelFeedBack : BasePanel
    {
        private Button m_btnSubmit;
        private Button m_btnCloseBtn;

        private InputField m_inputTitle;
        private InputField m_inputDescription;

        public PanelFeedBack()
        {
            ABpath("Panel/PanelFeedBack");
        }
        protected override void _OnInit()
        {
            // Find returns null for a missing path and GetComponent on it then throws, so these
            // paths must match the panel's hierarchy.
            m_btnSubmit = m_myTran.Find("window/btnSubmit").GetComponent<Button>();
            m_btnCloseBtn = m_myTran.Find("window/btnClose").GetComponent<Button>();

            m_inputTitle = m_myTran.Find("window/title").GetComponent<InputField>();
            m_inputDescription = m_myTran.Find("window/description").GetComponent<InputField>();
          
        }
        protected override void _AddEvent()
        {
            base._AddEvent();
            m_btnSubmit.onClick.AddListener(__Submit);
            m_btnCloseBtn.onClick.AddListener(__OnExit);
        }
        private void __Submit() {
            ToolsManager.Instance.PlayAudio((int)AudioLv.normal);

            LyGame.ShowToast("提交成功");
            // Reuses the exit path so the form is cleared the same way as on close.
            __OnExit();
        }
        private void __OnExit() {
            ToolsManager.Instance.PlayAudio((int)AudioLv.normal);
            m_inputTitle.text = string.Empty;
            m_inputDescription.text = string.Empty;
            UIManager.Instance.HidePanel<PanelFeedBack>();
        }
    }
}
