/*
 * Feedback window that, on Start, finds its submit and close buttons and its title and description
 * fields under the child named window, then wires the buttons to submit and exit.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 建议与反馈窗口
/// </summary>
public class PanelFeedBack : MonoBehaviour
{
    Button m_btnSubmit;
    Button m_btnCloseBtn;
    InputField m_inputTitle;
    InputField m_inputDescription;
    // Start is called before the first frame update
    void Start()
    {
        m_btnSubmit = transform.Find("window/btnSubmit").GetComponent<Button>();
        m_btnCloseBtn = transform.Find("window/btnClose").GetComponent<Button>();

        m_inputTitle = transform.Find("window/title").GetComponent<InputField>();
        m_inputDescription = transform.Find("window/description").GetComponent<InputField>();

        m_btnSubmit.onClick.AddListener(__Submit);
        m_btnCloseBtn.onClick.AddListener(__OnExit);

    }

    /// <summary>
    /// Shows a toast and then closes through __OnExit; the typed title and description are not read
    /// here.
    /// </summary>
    void __Submit()
    {
        AndroidInvoke.WelvaBex.ShowToast("提交成功");
        __OnExit();

    }

    /// <summary>
    /// Clears both fields before hiding, so the window opens empty next time.
    /// </summary>
    void __OnExit()
    {
        m_inputTitle.text = string.Empty;
        m_inputDescription.text = string.Empty;
        this.gameObject.SetActive(false);

    }
}
