/*
 * Runs the level-passed screen. It computes this level's coin reward and swings a multiplier dial
 * every frame through a callback registered with MainManager. The player either takes the plain
 * reward or watches a rewarded ad for the reward times the multiplier. Both paths stop the dial,
 * advance the level unless it is a coin level, and save. They then go straight to the next level
 * or back to the main menu. Ad placement and cleanup work as on the fail screen, and removal also
 * unregisters the per-frame callback.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace RENTAREL
{
    public class Panel_GamePass : BasePanel
    {
        //领取按钮
        private Button btnADLing;
        //普通按钮
        private Button btnLing;
        //本关金币
        private Text txtCoin;
        //广告金币
        private Text txtADCoin;
        //总金币
        private Text txtAllCoin;
        //游戏数据
        private GameData gameData;
        //转盘
        private Transform imgZhuan;
        //转速
        private int speed = -1;
        //倍数
        private int beiShu = 2;
        //分数
        private int score;
        //广告尺寸
        private int percentWidth;
        private int percentHeight;
        private int percentLeft;
        private int percentTop;
        //转盘状态
        private bool isZhuan = true;
        public Panel_GamePass()
        {
            ABpath("Panel/Panel_GamePass");
        }
        protected override void _OnInit()
        {
            gameData = MainManager.Instance.GetGameData();
            btnLing = m_myTran.Find("panel/btnLing").GetComponent<Button>();
            btnADLing = m_myTran.Find("panel/btnADLing").GetComponent<Button>();
            //转盘
            imgZhuan = m_myTran.Find("panel/imgZhuanBg/imgZhuan");
            txtCoin = m_myTran.Find("panel/txtCoin").GetComponent<Text>();
            txtADCoin = m_myTran.Find("panel/btnADLing/txtADCoin").GetComponent<Text>();
            txtAllCoin = m_myTran.Find("panel/imgCoin/txtCoin").GetComponent<Text>();
            __Calculation();
            __OpenExpressAd();
            if (gameData.currentLV > 3)
            {
                AndroidInvoke.LyGame.OpenAdInters();
            }
            //注册更新
            MainManager.Instance.RegisterUpdate(__UpdataUI);
            //获取游戏数据
            score = (int)(MainManager.Instance.GetSocre() * (1 + 0.1f * gameData.passCoinLv));
            txtCoin.text = score + "";

            ToolsManager.Instance.PlayAudio(4);
        }
        protected override void _AddEvent()
        {
            base._AddEvent();
            btnADLing.onClick.AddListener(__BtnADLingClick);
            btnLing.onClick.AddListener(__BtnLingClick);
        }
        //更新UI
        private void __UpdataUI()
        {
            // The dial moves only while isZhuan is set; each click handler clears it, which
            // freezes the dial and its label.
            if (isZhuan)
            {
                //转盘旋转
                imgZhuan.Rotate(new Vector3(0, 0, 1), speed * 120 * Time.deltaTime);
                // The dial turns 120 degrees per second in the direction of speed's sign. Starting
                // at -1 it falls from 360 toward 270; inside (260, 270) speed flips to 1. It then
                // swings back through 0 up to 90, where (90, 100) flips it again, so it sweeps
                // between about 265 and 95 degrees by way of 0.
                if (imgZhuan.rotation.eulerAngles.z < 270f && imgZhuan.rotation.eulerAngles.z > 260f)
                    speed = 1;
                if (imgZhuan.rotation.eulerAngles.z > 90f && imgZhuan.rotation.eulerAngles.z < 100f)
                    speed = -1;
                //倍数判断
                if (imgZhuan.rotation.eulerAngles.z > 39f && imgZhuan.rotation.eulerAngles.z <= 90f)
                    beiShu = 2;
                else if (imgZhuan.rotation.eulerAngles.z >= 270f && imgZhuan.rotation.eulerAngles.z < 293f)
                    beiShu = 5;
                else if (imgZhuan.rotation.eulerAngles.z >= 293f && imgZhuan.rotation.eulerAngles.z < 333f)
                    beiShu = 4;
                else if (imgZhuan.rotation.eulerAngles.z >= 333f && imgZhuan.rotation.eulerAngles.z < 360f)
                    beiShu = 3;
                else if (imgZhuan.rotation.eulerAngles.z >= 0f && imgZhuan.rotation.eulerAngles.z <= 39f)
                    beiShu = 3;
                // The bands are: (39, 90] gives 2, [270, 293) gives 5, [293, 333) gives 4, and 333
                // through 39 across zero gives 3. In (90, 270) no band matches, so beiShu keeps
                // its last value. At 300 degrees with score 300 the label shows 1200.
                txtADCoin.text = score * beiShu + "";
            }
            // The total refreshes every frame even after the dial stops, so it picks up the reward
            // once it is added.
            txtAllCoin.text = gameData.coin + "";
        }
        //广告领取
        private void __BtnADLingClick()
        {
            ToolsManager.Instance.PlayAudio((int)AudioLv.normal);
            isZhuan = false;
            AndroidInvoke.LyGame.OpenAd(__ADLing);
        }
        //广告回调
        private void __ADLing()
        {
            ToolsManager.Instance.PlayAudio(2);
            // The dial stopped at the click, so beiShu is the value the player saw.
            isZhuan = false;
            gameData.coin += score * beiShu;
            // On a coin level currentLV stays the same; any other level moves on by one.
            if (!MainManager.Instance.IsCoinLv())
            {
                gameData.currentLV += 1;
            }
            // This grants a 600-coin bonus when the pass leaves currentLV at 2, which includes a
            // coin level passed while already at 2.
            if (gameData.currentLV == 2)
            {
                gameData.coin += 600;
            }
            // Saved before __Pass hides the panel and leaves.
            MainManager.Instance.SaveGameData();
            __Pass();
        }
        //领取
        private void __BtnLingClick()
        {
            ToolsManager.Instance.PlayAudio(2);
            isZhuan = false;
            // Same steps as __ADLing with the plain score; adding coins after the level change
            // gives the same total.
            if (!MainManager.Instance.IsCoinLv())
            {
                gameData.currentLV += 1;
            }
            gameData.coin += score;
            if (gameData.currentLV == 2)
            {
                gameData.coin += 600;
            }
            MainManager.Instance.SaveGameData();
            __Pass();
        }
        //继续游戏
        private void __Pass()
        {
            // With all three upgrades at level 10 the player goes straight to the next level.
            // Otherwise the game panel is hidden, the game is exited and the main menu is shown.
            if (gameData.passCoinLv == 10 && gameData.fireTimeLv == 10 && gameData.qiangHuaLv == 10)
            {
                UIManager.Instance.HidePanel<Panel_GamePass>();
                MainManager.Instance.EnterNext();
                return;
            }
            UIManager.Instance.HidePanel<Panel_GamePass>();
            //退出游戏
            UIManager.Instance.HidePanel<Panel_Game>();
            MainManager.Instance.ExitGame();
            UIManager.Instance.ShowPanel<Panel_Main>();
        }
        protected override void _RemoveAtAll()
        {
            base._RemoveAtAll();
            // This removes the same delegate that _OnInit registered, so the dial is no longer
            // driven once the panel is gone.
            MainManager.Instance.UnregisterUpdate(__UpdataUI);
            __CloseExpressAd();
        }
        //计算尺寸
        private void __Calculation()
        {
            Transform tran = m_myTran.Find("AdPage");
            RectTransform rect = tran.GetComponent<RectTransform>();
            float height = 2248f;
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
