/*
 * Runs the level-failed screen. On init it finds its buttons and coin label, turns the AdPage
 * rectangle into screen fractions, and opens an express ad there in place of the banner. It then
 * plays a sound and shows the total coins. Revive goes through a rewarded ad whose callback
 * revives the player and hides the panel, while replay hides the panel and restarts at once.
 * Removing the panel closes the express ad and opens a native banner again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RENTAREL
{
    public class Panel_GameFail : BasePanel
    {
        //复活按钮
        private Button btnRevive;
        //再来一次按钮
        private Button btnRePlay;
        //总金币
        private Text txtCoin;
        //游戏数据
        private GameData gameData;
        //广告尺寸
        private int percentWidth;
        private int percentHeight;
        private int percentLeft;
        private int percentTop;
        public Panel_GameFail()
        {
            ABpath("Panel/Panel_GameFail");
        }
        protected override void _OnInit()
        {
            gameData = MainManager.Instance.GetGameData();
            //按钮
            btnRevive = m_myTran.Find("panel/btnRevive").GetComponent<Button>();
            btnRePlay = m_myTran.Find("panel/btnRePlay").GetComponent<Button>();
            //文字
            txtCoin = m_myTran.Find("panel/imgCoin/txtCoin").GetComponent<Text>();
            // __Calculation has to run first, because the ad call reads the four percent fields
            // that it fills and that are still zero before it runs.
            __Calculation();
            __OpenExpressAd();
            // The interstitial is opened only once the player is past the third level.
            if (gameData.currentLV > 3)
            {
                AndroidInvoke.LyGame.OpenAdInters();
            }
            ToolsManager.Instance.PlayAudio(5);
            txtCoin.text = gameData.coin + "";
        }
        protected override void _AddEvent()
        {
            base._AddEvent();
            btnRevive.onClick.AddListener(__BtnReviveClick);
            btnRePlay.onClick.AddListener(__BtnRePlayClick);
        }
        //复活
        private void __BtnReviveClick()
        {
            ToolsManager.Instance.PlayAudio((int)AudioLv.normal);
            // Nothing changes here; the revive and the hide happen only when the ad calls back
            // __ADRevive.
            AndroidInvoke.LyGame.OpenAd(__ADRevive);
        }
        //广告回调
        private void __ADRevive()
        {
            MainManager.Instance.Resurgence();
            UIManager.Instance.HidePanel<Panel_GameFail>();
        }
        //再来
        private void __BtnRePlayClick()
        {
            ToolsManager.Instance.PlayAudio((int)AudioLv.normal);
            UIManager.Instance.HidePanel<Panel_GameFail>();
            MainManager.Instance.RestartGame();
        }


        protected override void _RemoveAtAll()
        {
            base._RemoveAtAll();
            __CloseExpressAd();
        }
        //计算尺寸
        private void __Calculation()
        {
            Transform tran = m_myTran.Find("AdPage");
            RectTransform rect = tran.GetComponent<RectTransform>();
            float height = 2248f;
            // This is the width of a 2248-unit-tall reference canvas at the screen's aspect ratio.
            // On a 1080x2340 screen it is about 1037.5. A 900x600 AdPage at local (0, -300) then
            // gives width 867, height 266, left (518.75 - 450) / 1037.5 = 66 and top (1124 + 300 -
            // 300) / 2248 = 500. All four are per mille from the top-left, truncated by the int
            // cast.
            float width = height / Screen.height * Screen.width;
            percentWidth = (int)((rect.sizeDelta.x / width) * 1000);
            percentHeight = (int)((rect.sizeDelta.y / height) * 1000);
            percentLeft = (int)(((width / 2 + tran.localPosition.x - rect.sizeDelta.x / 2) / width) * 1000);
            percentTop = (int)(((height / 2 - tran.localPosition.y - rect.sizeDelta.y / 2) / height) * 1000);
        }
        //打开Ad
        private void __OpenExpressAd()
        {
            AndroidInvoke.LyGame.OpenAdExpress(percentTop, percentLeft, percentWidth, percentHeight);
            AndroidInvoke.LyGame.CloseAdBanner();
        }
        //关闭Ad
        private void __CloseExpressAd()
        {
            AndroidInvoke.LyGame.ClostExpressAd();
            AndroidInvoke.LyGame.OpenAdNativeBanner(100);
        }



    }
}
