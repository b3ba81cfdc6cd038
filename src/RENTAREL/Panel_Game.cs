/*
 * Game-screen panel that shows the score, a countdown from MainManager.Instance.LH.CoinLvTimer,
 * and the release hint that MousePosHandle toggles. Its per-frame update is registered in _OnInit
 * and unregistered in _RemoveAtAll, and it only refreshes while the game is in Runtime, hiding the
 * hint otherwise. The freeze button plays a sound and passes a callback that calls
 * MainManager.BingFeng to AndroidInvoke.LyGame.OpenAd. The back button swaps this panel for the
 * main panel and calls MainManager.ExitGame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RENTAREL
{
    public class Panel_Game : BasePanel
    {
        private Button btnBack;
        private Button btnBingFeng;
        private Text txtScore;
        private GameData gameData;
        GameObject newPlayer;
        GameObject imgJiShi;
        GameObject imgSongKai;
        public Panel_Game()
        {
            ABpath("Panel/Panel_Game");
        }

        /// <summary>
        /// Called by MousePosHandle when the charge fills and when it is released, and by __Update
        /// whenever the game leaves Runtime.
        /// </summary>
        public void ImgSongKai(bool isActive)
        {
            imgSongKai.SetActive(isActive);
        }

        protected override void _OnInit()
        {
            gameData = MainManager.Instance.GetGameData();
            btnBack = m_myTran.Find("panel/btnBack").GetComponent<Button>();
            txtScore = m_myTran.Find("panel/imgScore/txtScore").GetComponent<Text>();
            btnBingFeng = m_myTran.Find("panel/btnBingFeng").GetComponent<Button>();
            imgJiShi = m_myTran.Find("panel/imgJiShi").gameObject;
            imgSongKai = m_myTran.Find("panel/imgSongKai").gameObject;
            MainManager.Instance.RegisterUpdate(__Update);
            // The hint starts hidden until the charge first fills.
            ImgSongKai(false);

        }
        protected override void _AddEvent()
        {
            base._AddEvent();
            btnBack.onClick.AddListener(__BtnBack);
            btnBingFeng.onClick.AddListener(__BtnBingFeng);

        }
        void __HideNewPlayer()
        {
            if (newPlayer.activeInHierarchy)
            {
                newPlayer.SetActive(false);
            }
        }


        #region 按钮监听
        void __BtnBack()
        {
            ToolsManager.Instance.PlayAudio((int)AudioLv.normal);
            UIManager.Instance.HidePanel<Panel_Game>();
            UIManager.Instance.ShowPanel<Panel_Main>(panelLevel.Normal);
            MainManager.Instance.ExitGame();
        }
        void __BtnBingFeng()
        {
            ToolsManager.Instance.PlayAudio((int)AudioLv.normal);
            // The freeze does not run here. It only runs when OpenAd invokes the passed callback.
            AndroidInvoke.LyGame.OpenAd(()=> { MainManager.Instance.BingFeng(); });
        }
        #endregion

        void __Update()
        {
            if (MainManager.Instance.State != GameState.Runtime)
            {
                UIManager.Instance.GetPanel<Panel_Game>().ImgSongKai(false);
                return;
            }
            txtScore.text = MainManager.Instance.GetSocre() + "";
            // A CoinLvTimer of 0 or more counts as running: the countdown, for example "3s",
            // replaces the freeze button. A negative value hides the countdown and shows the
            // button again.
            if (MainManager.Instance.LH.CoinLvTimer >= 0)
            {
                imgJiShi.SetActive(true);
                imgJiShi.transform.GetChild(0).GetComponent<Text>().text = MainManager.Instance.LH.CoinLvTimer + "s";
                btnBingFeng.gameObject.SetActive(false);
            }
            else
            {
                imgJiShi.SetActive(false);
                btnBingFeng.gameObject.SetActive(true);
            }
        }

        protected override void _RemoveAtAll()
        {
            btnBack.onClick.RemoveListener(__BtnBack);
            btnBingFeng.onClick.RemoveListener(__BtnBingFeng);
            base._RemoveAtAll();
            // Unregistering stops __Update from running on a panel whose listeners have been
            // removed.
            MainManager.Instance.UnregisterUpdate(__Update);
        }
    }
}
