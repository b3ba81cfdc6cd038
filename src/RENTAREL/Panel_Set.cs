/*
 * Settings panel that pauses the game while open, toggles sound and vibration in GameData and
 * saves after each change, and opens the agreement, privacy and feedback views. On init it
 * converts the AdPage placeholder's rect into thousandths of the screen and opens an express ad
 * there in place of the banner. On removal it lifts the pause, swaps the express ad back to a
 * native banner and may show an interstitial.
 */
using UnityEngine;
using UnityEngine.UI;
using AndroidInvoke;

namespace RENTAREL
{
    public class Panel_Set : BasePanel
    {
        private Button btnClose;
        private Button btnSure;
        private Button btnShengYin;
        private Button btnZhenDong;
        private GameData gameData;

        /// <summary>
        /// Placement of the AdPage rect in thousandths of the screen, filled by __Calculation and
        /// passed to OpenAdExpress.
        /// </summary>
        private int percentWidth;
        private int percentHeight;
        private int percentLeft;
        private int percentTop;

        /// <summary>
        /// Child object inside this panel, shown by the feedback button instead of opening a
        /// separate panel.
        /// </summary>
        private GameObject panelFeedback;

        public Panel_Set()
        {
            ABpath("Panel/Panel_Set");
        }

        private Button m_btnProtocol;
        private Button m_btnPrivacy;
        private Button m_btnFeedBack;
        protected override void _OnInit()
        {
            gameData = MainManager.Instance.GetGameData();
            btnClose = m_myTran.Find("panel/imgBg/btnClose").GetComponent<Button>();
            btnSure = m_myTran.Find("panel/imgBg/btnSure").GetComponent<Button>();
            btnShengYin = m_myTran.Find("panel/imgBg/item_1/btnShengYin").GetComponent<Button>();
            btnZhenDong = m_myTran.Find("panel/imgBg/item_2/btnZhenDong").GetComponent<Button>();
            panelFeedback = m_myTran.Find("PanelFeedback").gameObject;
            m_btnProtocol = m_myTran.Find("panel/imgBg/btns/btnProtocol").GetComponent<Button>();
            m_btnPrivacy = m_myTran.Find("panel/imgBg/btns/btnPrivacy").GetComponent<Button>();
            m_btnFeedBack = m_myTran.Find("panel/imgBg/btns/btnFeedBack").GetComponent<Button>();
            // Runs after the buttons are found, since it switches their child icons.
            __UpdataUI();
            // Freezes scaled time while the panel is open; _RemoveAtAll sets it back to 1.
            Time.timeScale = 0;

            // __Calculation must precede __OpenExpressAd, which passes the four values it fills.
            __Calculation(); 
            __OpenExpressAd();

        }

        protected override void _AddEvent()
        {
            base._AddEvent();
            btnClose.onClick.AddListener(__BtnCloseClick);
            btnSure.onClick.AddListener(__BtnSureClick);
            btnShengYin.onClick.AddListener(__BtnShengYinClick);
            btnZhenDong.onClick.AddListener(__BtnZhenDongClick);
            m_btnProtocol.onClick.AddListener(__Protocol);
            m_btnPrivacy.onClick.AddListener(__Privacy);
            m_btnFeedBack.onClick.AddListener(__FeedBack);
            
        }
        //声音开关
        private void __BtnShengYinClick()
        {
            ToolsManager.Instance.PlayAudio((int)AudioLv.normal);
            // Music and effects share this one switch: both values are set together and the check
            // reads only yinYueValue.
            if (gameData.yinYueValue == 1) {
                gameData.yinYueValue = 0;
                gameData.yinXiaoValue = 0;
                ToolsManager.Instance.SwitchBgAudio(false);

                ToolsManager.Instance.SwitchAudioAtAll(false);
            }
            else
            {
                gameData.yinYueValue = 1;
                gameData.yinXiaoValue = 1;

                ToolsManager.Instance.SwitchBgAudio(true);

                ToolsManager.Instance.SwitchAudioAtAll(true);
                // Turning sound back on also starts background track 0.
                ToolsManager.Instance.PlayBgAudio(0);
            }
            // Saved on every toggle so the choice persists after the panel closes.
            MainManager.Instance.SaveGameData();
            __UpdataUI();
        }
        private void __UpdataUI()
        {
            if (gameData.yinYueValue == 1)
            {
                // Child 0 is shown for on and child 1 for off; the vibration button below follows
                // the same order.
                btnShengYin.transform.GetChild(0).gameObject.SetActive(true);
                btnShengYin.transform.GetChild(1).gameObject.SetActive(false);
            }
            else
            {
                btnShengYin.transform.GetChild(0).gameObject.SetActive(false);
                btnShengYin.transform.GetChild(1).gameObject.SetActive(true);
            }
            btnZhenDong.transform.GetChild(0).gameObject.SetActive(gameData.isShake);
            btnZhenDong.transform.GetChild(1).gameObject.SetActive(!gameData.isShake);
            
        }
        private void __BtnZhenDongClick()
        {
            ToolsManager.Instance.PlayAudio((int)AudioLv.normal);
            gameData.isShake = !gameData.isShake;
            MainManager.Instance.SaveGameData();
            __UpdataUI();
        }

        private void __BtnSureClick()
        {
            ToolsManager.Instance.PlayAudio((int)AudioLv.normal);
            // Confirm and close behave the same: both just hide the panel, since each toggle was
            // already saved.
            UIManager.Instance.HidePanel<Panel_Set>();
        }

        private void __BtnCloseClick()
        {
            ToolsManager.Instance.PlayAudio((int)AudioLv.normal);
            UIManager.Instance.HidePanel<Panel_Set>();
        }

        private void __Protocol()
        {
            ToolsManager.Instance.PlayAudio((int)AudioLv.normal);
            LyGame.ShowUserAgreement();
        }
        private void __Privacy()
        {
            ToolsManager.Instance.PlayAudio((int)AudioLv.normal);
            LyGame.ShowPrivacyPolicy();
        }
        private void __FeedBack()
        {
            ToolsManager.Instance.PlayAudio((int)AudioLv.normal);
            panelFeedback.SetActive(true);
        }
        protected override void _RemoveAtAll()
        {
            base._RemoveAtAll();
            // Undoes the pause set in _OnInit.
            Time.timeScale = 1.0f;
            // Swaps the express ad back to a native banner before the interstitial check.
            __CloseExpressAd();
            //尽量少的弹出广告，只在非第一关弹出广告
            if (gameData.currentLV != 0) {
                LyGame.OpenAdInters();
            }
        }


        //计算容器的大小和位置
        private void __Calculation()
        {

            //ad表示  标记表示ad这个对象
            Transform ad = m_myTran.Find("AdPage");
            // Example on a 1080x1920 screen: adWidth = 2248/1920*1080 = 1264.5, and a 1000x600
            // AdPage at local (0,0) gives width 790, height 266, left 104 and top 366, each
            // truncated by the int cast.
            RectTransform adRect = ad.GetComponent<RectTransform>();
            float adHeight = 2248;
            // The height span is a fixed 2248 and the width span is scaled by the screen's aspect
            // ratio; each result is a size or offset over its span times 1000.
            float adWidth = (2248f / Screen.height) * Screen.width;

            percentWidth = (int)(adRect.sizeDelta.x / adWidth * 1000);
            percentHeight = (int)(adRect.sizeDelta.y / adHeight * 1000);

            // localPosition is the AdPage's centre, so half its size is taken off to get the left
            // edge and top edge. A centred AdPage the size of the screen gives left 0 and top 0. Y is
            // flipped because the SDK counts downward from the top.
            percentLeft = (int)(((adWidth / 2.0f) + ad.localPosition.x - adRect.sizeDelta.x / 2.0f) / adWidth * 1000);
            percentTop = (int)(((adHeight / 2.0f) - ad.localPosition.y - adRect.sizeDelta.y / 2.0f) / adHeight * 1000);
        }
        private void __OpenExpressAd() {
            LyGame.OpenAdExpress(percentTop, percentLeft, percentWidth, percentHeight);
            // The express ad replaces the banner while the panel is open.
            LyGame.CloseAdBanner();
        }
        private void __CloseExpressAd() {
            LyGame.ClostExpressAd();
            LyGame.OpenAdNativeBanner(100);

        }





    }
}
