/*
 * Runs the main menu. On init it finds every button and label, registers an empty per-frame
 * callback, forces the more button visible on two platform names, and opens the banner ad. It then
 * draws settings and upgrades, and shows the beginner guidance once at level 2. Three upgrade
 * buttons raise fireTimeLv, qiangHuaLv or passCoinLv. Each is paid for with coins when the balance
 * covers the price shown by __UpdataUI, or otherwise earned through a rewarded ad. Music, sound
 * and shake toggles flip flags in the shared GameData and save it. __UpdataUI must run after any
 * level or coin change, because it both redraws and recomputes the prices that the click handlers
 * compare against.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RENTAREL
{
    public class Panel_Main : BasePanel
    {
        //设置按钮
        private Button btnSet;
        //背景音乐按钮
        private Button btnYinYue;
        //音效按钮
        private Button btnYinXiao;
        //震动按钮
        private Button btnShake;
        //开始游戏按钮
        private Button btnPlay;
        //总金币文本
        private Text txtCoin;
        //等级文本
        private Text txtLv;
        //游戏数据
        private GameData gameData;
        //提升相关按钮
        private Button btnFireTime;
        private Button btnQiangHua;
        private Button btnPassCoin;
        //等级
        private Text txtFireTimeLv;
        private Text txtQiangHuaLv;
        private Text txtPassCoinLv;
        //提升度
        private Text txtFireTime;
        private Text txtQiangHua;
        private Text txtPassCoin;
        //消耗金币
        private Text txtFTNeedCoin;
        private Text txtQHNeedCoin;
        private Text txtPCNeedCoin;
        /// <summary>
        /// These hold the current price of each upgrade's next level. __UpdataUI writes them and
        /// the three upgrade click handlers read them.
        /// </summary>
        private int ftNeedCoin;
        private int qhNeedCoin;
        private int pcNeedCoin;

        private GameObject panelFeedback;
        private Button m_btnProtocol;//用户协议按钮
        private Button m_btnPrivacy;//隐私协议按钮
        private Button m_btnFeedBack;//反馈按钮
        private Button m_btnMore;

        /// <summary>
        /// Lets other classes trigger the fire-time upgrade, with the same coin check and ad
        /// fallback as a click.
        /// </summary>
        public void BtnFireTimeClick()
        {
            __BtnFireTimeClick();
        }

        public Panel_Main()
        {
            ABpath("Panel/Panel_Main");
        }
        protected override void _OnInit()
        {
            gameData = MainManager.Instance.GetGameData();
            btnSet = m_myTran.Find("panel/btnSet").GetComponent<Button>();
            btnYinYue = m_myTran.Find("panel/btnYinYue").GetComponent<Button>();
            btnYinXiao = m_myTran.Find("panel/btnYinXiao").GetComponent<Button>();
            btnShake = m_myTran.Find("panel/btnShake").GetComponent<Button>();
            txtCoin = m_myTran.Find("panel/imgCoin/txtCoin").GetComponent<Text>();
            //3个按钮
            m_btnMore = m_myTran.Find("panel/btns/btnMore").GetComponent<Button>();
            panelFeedback = m_myTran.Find("PanelFeedback").gameObject;
            m_btnProtocol = m_myTran.Find("panel/btns/btnProtocol").GetComponent<Button>();
            m_btnPrivacy = m_myTran.Find("panel/btns/btnPrivacy").GetComponent<Button>();
            m_btnFeedBack = m_myTran.Find("panel/btns/btnFeedBack").GetComponent<Button>();

            btnPlay = m_myTran.Find("panel/imgBg/btnPlay").GetComponent<Button>();
            btnFireTime = m_myTran.Find("panel/imgBg/btns/btnFireTime").GetComponent<Button>();
            btnQiangHua = m_myTran.Find("panel/imgBg/btns/btnQiangHua").GetComponent<Button>();
            btnPassCoin = m_myTran.Find("panel/imgBg/btns/btnPassCoin").GetComponent<Button>();
            txtFireTimeLv = btnFireTime.transform.Find("txtLv").GetComponent<Text>();
            txtQiangHuaLv = btnQiangHua.transform.Find("txtLv").GetComponent<Text>();
            txtPassCoinLv = btnPassCoin.transform.Find("txtLv").GetComponent<Text>();
            txtFireTime = btnFireTime.transform.Find("txt").GetComponent<Text>();
            txtQiangHua = btnQiangHua.transform.Find("txt").GetComponent<Text>();
            txtPassCoin = btnPassCoin.transform.Find("txt").GetComponent<Text>();
            txtFTNeedCoin = btnFireTime.transform.Find("coinBuy/txtNeedCoin").GetComponent<Text>();
            txtQHNeedCoin = btnQiangHua.transform.Find("coinBuy/txtNeedCoin").GetComponent<Text>();
            txtPCNeedCoin = btnPassCoin.transform.Find("coinBuy/txtNeedCoin").GetComponent<Text>();
            txtLv = m_myTran.Find("panel/imgBg/txtLv").GetComponent<Text>();
            //注册更新
            MainManager.Instance.RegisterUpdate(__Update);

            //oppo广告刷新隐藏->解决方案强制更多显示
            if ((AndroidInvoke.LyGame.GetPlatformName() == "oppoAd") && !this.m_btnMore.gameObject.activeSelf)
                this.m_btnMore.gameObject.SetActive(true);
            //vivo广告刷新隐藏->解决方案强制更多显示
            if ((AndroidInvoke.LyGame.GetPlatformName() == "vivoAd") && !this.m_btnMore.gameObject.activeSelf)
                this.m_btnMore.gameObject.SetActive(true);
            //打开横幅
            AndroidInvoke.LyGame.OpenAdBanner();
            __SetUIUpdata();
            // This computes the three prices. Until it runs they are 0, so any upgrade click would
            // count as affordable.
            __UpdataUI();
            // PlayerPrefs.GetInt returns 0 for a missing key, so the guidance shows once: on the
            // first visit at level 2. The key is set to 1 before the panel opens.
            if (MainManager.Instance.GetGameData().currentLV == 2 && PlayerPrefs.GetInt("PanelMainBeginnerGuidance") == 0)
            {
                PlayerPrefs.SetInt("PanelMainBeginnerGuidance", 1);
                UIManager.Instance.ShowPanel<PanelMainBeginnerGuidance>();
            }

        }
        protected override void _AddEvent()
        {
            base._AddEvent();
            btnSet.onClick.AddListener(__BtnSet);
            btnYinYue.onClick.AddListener(__BtnYinYueClick);
            btnYinXiao.onClick.AddListener(__BtnYinXiaoClick);
            btnShake.onClick.AddListener(__BtnShakeClick);
            btnPlay.onClick.AddListener(__BtnPlayClick);
            btnFireTime.onClick.AddListener(__BtnFireTimeClick);
            btnQiangHua.onClick.AddListener(__BtnQiangHuaClick);
            btnPassCoin.onClick.AddListener(__BtnPassCoinClick);
            m_btnProtocol.onClick.AddListener(__Protocol);
            m_btnPrivacy.onClick.AddListener(__Privacy);
            m_btnFeedBack.onClick.AddListener(__FeedBack);
        }
        //开始游戏
        private void __BtnPlayClick()
        {
            ToolsManager.Instance.PlayAudio((int)AudioLv.normal);
            // The game is entered before the menu hides itself.
            MainManager.Instance.EnterGame();
            UIManager.Instance.HidePanel<Panel_Main>();

        }
        //背景音乐
        private void __BtnYinYueClick()
        {
            ToolsManager.Instance.PlayAudio((int)AudioLv.normal);
            // A yinYueValue of 1 means music is on; switching it on also starts background track
            // 0. The save and the icon refresh run in both branches, so the stored value and the
            // icon stay in step.
            if (gameData.yinYueValue == 1)
            {
                gameData.yinYueValue = 0;
                ToolsManager.Instance.SwitchBgAudio(false);
            }
            else
            {
                gameData.yinYueValue = 1;
                ToolsManager.Instance.SwitchBgAudio(true);
                ToolsManager.Instance.PlayBgAudio(0);
            }
            MainManager.Instance.SaveGameData();
            __SetUIUpdata();
        }
        //音效
        private void __BtnYinXiaoClick()
        {
            ToolsManager.Instance.PlayAudio((int)AudioLv.normal);
            // Same on/off scheme as the music button, with yinXiaoValue switching all sound
            // effects.
            if (gameData.yinXiaoValue == 1)
            {
                gameData.yinXiaoValue = 0;
                ToolsManager.Instance.SwitchAudioAtAll(false);
            }
            else
            {
                gameData.yinXiaoValue = 1;
                ToolsManager.Instance.SwitchAudioAtAll(true);
            }
            MainManager.Instance.SaveGameData();
            __SetUIUpdata();
        }
        //震动
        private void __BtnShakeClick()
        {
            ToolsManager.Instance.PlayAudio((int)AudioLv.normal);
            // Either branch redraws the shake icon, then the new flag is saved.
            if (gameData.isShake)
            {
                gameData.isShake = false;
                __SetUIUpdata();
            }
            else
            {
                gameData.isShake = true;
                __SetUIUpdata();
            }
            MainManager.Instance.SaveGameData();
        }
        //探测器
        private void __BtnFireTimeClick()
        {
            ToolsManager.Instance.PlayAudio((int)AudioLv.normal);
            // Pays with coins when the balance covers the price. Otherwise it opens a rewarded ad
            // whose callback grants the level with no deduction. The handler has no level cap of
            // its own; at level 10 __UpdataUI disables the button so clicks stop reaching it.
            if (gameData.coin >= ftNeedCoin)
            {
                gameData.coin -= ftNeedCoin;
                gameData.fireTimeLv += 1;
                MainManager.Instance.SaveGameData();
                // Redrawing here updates the price for the next level and the coin-or-ad state of
                // all three buttons after the balance drops.
                __UpdataUI();
            }
            else
            {
                // The level, save and redraw happen inside the ad callback, so nothing changes
                // until the ad calls back.
                AndroidInvoke.LyGame.OpenAd( ()=> { gameData.fireTimeLv += 1;
                MainManager.Instance.SaveGameData();
                __UpdataUI(); });
            }


        }
        //强化
        private void __BtnQiangHuaClick()
        {
            ToolsManager.Instance.PlayAudio((int)AudioLv.normal);
            // Same coin-or-ad scheme as the fire-time upgrade, using qiangHuaLv and qhNeedCoin.
            if (gameData.coin >= qhNeedCoin)
            {
                gameData.coin -= qhNeedCoin;
                gameData.qiangHuaLv += 1;
                MainManager.Instance.SaveGameData();
                __UpdataUI();
            }
            else
            {
                AndroidInvoke.LyGame.OpenAd(()=> { gameData.qiangHuaLv += 1;
                MainManager.Instance.SaveGameData();
                __UpdataUI(); });
            }
           
        }
        //报酬
        private void __BtnPassCoinClick()
        {
            ToolsManager.Instance.PlayAudio((int)AudioLv.normal);
            // Same coin-or-ad scheme again, using passCoinLv and pcNeedCoin; this level also sets
            // the pass reward bonus on the pass screen.
            if (gameData.coin >= pcNeedCoin)
            {
                gameData.coin -= pcNeedCoin;
                gameData.passCoinLv += 1;
                MainManager.Instance.SaveGameData();
                __UpdataUI();
            }
            else
            {
                AndroidInvoke.LyGame.OpenAd(()=> { gameData.passCoinLv += 1;
                MainManager.Instance.SaveGameData();
                __UpdataUI(); });
            }
        }
        //更新UI
        private void __UpdataUI()
        {
            txtCoin.text = gameData.coin + "";
            txtLv.text = "第" + gameData.currentLV + "关";
            txtFireTimeLv.text = "LV." + gameData.fireTimeLv;
            txtQiangHuaLv.text = "LV." + gameData.qiangHuaLv;
            txtPassCoinLv.text = "LV." + gameData.passCoinLv;
            // Fire time and pass coin show 10% per level; strengthen shows the raw level number.
            txtFireTime.text = "+" + gameData.fireTimeLv * 10 + "%";
            txtQiangHua.text = "+" + gameData.qiangHuaLv;
            txtPassCoin.text = "+" + gameData.passCoinLv * 10 + "%";
            // The price of the next level is (level + 1)^2 * 50 + 500, so level 0 costs 550, level
            // 3 costs 1300 and level 9 costs 5500.
            ftNeedCoin = (gameData.fireTimeLv + 1) * (gameData.fireTimeLv + 1) * 50 + 500;
            qhNeedCoin = (gameData.qiangHuaLv + 1) * (gameData.qiangHuaLv + 1) * 50 + 500;
            pcNeedCoin = (gameData.passCoinLv + 1) * (gameData.passCoinLv + 1) * 50 + 500;
            txtFTNeedCoin.text = ftNeedCoin + "";
            txtQHNeedCoin.text = qhNeedCoin + "";
            txtPCNeedCoin.text = pcNeedCoin + "";
            //探测器
            if (gameData.fireTimeLv >= 10)
            {
                // At level 10 or above, children 1, 5 and 6 are hidden, child 7 is shown, and the
                // Button component is disabled.
                btnFireTime.transform.GetChild(5).gameObject.SetActive(false);
                btnFireTime.transform.GetChild(6).gameObject.SetActive(false);
                btnFireTime.transform.GetChild(1).gameObject.SetActive(false);
                btnFireTime.transform.GetChild(7).gameObject.SetActive(true);
                btnFireTime.enabled = false;
            }
            else
            {
                // Below the cap, child 5 shows when the coins cover the price and child 6 when
                // they do not, matching the coin-or-ad branch in the click handler.
                btnFireTime.transform.GetChild(1).gameObject.SetActive(true);
                btnFireTime.transform.GetChild(7).gameObject.SetActive(false);
                btnFireTime.enabled = true;
                if (gameData.coin >= ftNeedCoin)
                {
                    btnFireTime.transform.GetChild(5).gameObject.SetActive(true);
                    btnFireTime.transform.GetChild(6).gameObject.SetActive(false);
                }
                else
                {
                    btnFireTime.transform.GetChild(5).gameObject.SetActive(false);
                    btnFireTime.transform.GetChild(6).gameObject.SetActive(true);
                }
            }
            //强化
            if (gameData.qiangHuaLv >= 10)
            {
                // Same cap layout for the strengthen button.
                btnQiangHua.transform.GetChild(5).gameObject.SetActive(false);
                btnQiangHua.transform.GetChild(6).gameObject.SetActive(false);
                btnQiangHua.transform.GetChild(1).gameObject.SetActive(false);
                btnQiangHua.transform.GetChild(7).gameObject.SetActive(true);
                btnQiangHua.enabled = false;

            }
            else
            {
                btnQiangHua.transform.GetChild(1).gameObject.SetActive(true);
                btnQiangHua.transform.GetChild(7).gameObject.SetActive(false);
                btnQiangHua.interactable = true;
                if (gameData.coin >= qhNeedCoin)
                {
                    btnQiangHua.transform.GetChild(5).gameObject.SetActive(true);
                    btnQiangHua.transform.GetChild(6).gameObject.SetActive(false);
                }
                else
                {
                    btnQiangHua.transform.GetChild(5).gameObject.SetActive(false);
                    btnQiangHua.transform.GetChild(6).gameObject.SetActive(true);
                }
            }
            //报酬
            if (gameData.passCoinLv >= 10)
            {
                // Same cap layout for the pass-coin button.
                btnPassCoin.transform.GetChild(5).gameObject.SetActive(false);
                btnPassCoin.transform.GetChild(6).gameObject.SetActive(false);
                btnPassCoin.transform.GetChild(1).gameObject.SetActive(false);
                btnPassCoin.transform.GetChild(7).gameObject.SetActive(true);
                btnPassCoin.enabled = false;
            }
            else
            {
                btnPassCoin.transform.GetChild(1).gameObject.SetActive(true);
                btnPassCoin.transform.GetChild(7).gameObject.SetActive(false);
                // Below the cap the button is re-enabled and child 5 or 6 is chosen by the same
                // affordability test.
                btnPassCoin.enabled = true;
                if (gameData.coin >= pcNeedCoin)
                {
                    btnPassCoin.transform.GetChild(5).gameObject.SetActive(true);
                    btnPassCoin.transform.GetChild(6).gameObject.SetActive(false);
                }
                else
                {
                    btnPassCoin.transform.GetChild(5).gameObject.SetActive(false);
                    btnPassCoin.transform.GetChild(6).gameObject.SetActive(true);
                }
            }
        }
        //设置界面
        private void __SetUIUpdata()
        {
            // Child 0 of each toggle shows when its setting is off: music or sound when the value
            // is not 1, and shake when isShake is false.
            btnYinYue.transform.GetChild(0).gameObject.SetActive((gameData.yinYueValue == 1) ? false : true);
            btnYinXiao.transform.GetChild(0).gameObject.SetActive((gameData.yinXiaoValue == 1) ? false : true);
            btnShake.transform.GetChild(0).gameObject.SetActive(gameData.isShake ? false : true);
        }
        //设置
        private void __BtnSet()
        {
            ToolsManager.Instance.PlayAudio((int)AudioLv.normal);
            // Each press flips the three setting buttons between shown and hidden. It reads
            // activeInHierarchy, so a button under an inactive parent counts as hidden and is
            // activated.
            btnYinYue.gameObject.SetActive(!btnYinYue.gameObject.activeInHierarchy);
            btnYinXiao.gameObject.SetActive(!btnYinXiao.gameObject.activeInHierarchy);
            btnShake.gameObject.SetActive(!btnShake.gameObject.activeInHierarchy);
            __SetUIUpdata();
        }
        //用户协议
        private void __Protocol()
        {
            ToolsManager.Instance.PlayAudio((int)AudioLv.normal);
            // Both agreement buttons only hand off to AndroidInvoke.LyGame; nothing on this panel
            // changes.
            AndroidInvoke.LyGame.ShowUserAgreement();
        }
        //隐私协议
        private void __Privacy()
        {
            ToolsManager.Instance.PlayAudio((int)AudioLv.normal);
            AndroidInvoke.LyGame.ShowPrivacyPolicy();
        }
        //用户反馈
        private void __FeedBack()
        {
            ToolsManager.Instance.PlayAudio((int)AudioLv.normal);
            // This only activates panelFeedback; nothing in this class hides it again.
            panelFeedback.SetActive(true);
        }
        private void __Update()
        {

        }




        protected override void _RemoveAtAll()
        {
            base._RemoveAtAll();
            // Removes the per-frame callback that _OnInit registered, keeping registration and
            // removal paired.
            MainManager.Instance.UnregisterUpdate(__Update);
        }
    }
}
