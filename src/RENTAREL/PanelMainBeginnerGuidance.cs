/*
 * Guidance panel showing the fire-time upgrade button with its current bonus and price from
 * GameData; a click hands off to UIManager and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using AndroidInvoke;

namespace RENTAREL
{
    public class PanelMainBeginnerGuidance : BasePanel
    {
        private Button btnFireTime;
        private Text txtFTNeedCoin;
        private Text txtFireTime;
        public PanelMainBeginnerGuidance()
        {
            ABpath("Panel/PanelMainBeginnerGuidance");
        }

        protected override void _OnInit()
        {
            btnFireTime = m_myTran.Find("panel/imgBg/btns/btnFireTime").GetComponent<Button>();
            txtFTNeedCoin = btnFireTime.transform.Find("coinBuy/txtNeedCoin").GetComponent<Text>();
            txtFireTime = btnFireTime.transform.Find("txt").GetComponent<Text>();
            GameData gameData = MainManager.Instance.GetGameData();

            // Price grows with the square of the next level: level 0 costs 1*50+500 = 550 and
            // level 2 costs 9*50+500 = 950.
            int currNeedCoin = (gameData.fireTimeLv + 1) * (gameData.fireTimeLv + 1) * 50 + 500;

            // Bonus is 10 percent per level, so level 2 reads +20%; both texts are set once at
            // init and not refreshed while the panel stays open.
            txtFireTime.text = "+"+(gameData.fireTimeLv * 10) +"%";
            txtFTNeedCoin.text = (currNeedCoin).ToString();
        }

        protected override void _AddEvent()
        {
            base._AddEvent();

            btnFireTime.onClick.AddListener(__BtnFireTimeClick);
        }
        private void __BtnFireTimeClick()
        {
            // The upgrade itself is left to UIManager; the panel just closes afterwards.
            UIManager.Instance.BtnFireTimeClick();
            UIManager.Instance.HidePanel<PanelMainBeginnerGuidance>();
        }

        protected override void _RemoveAtAll()
        {
            base._RemoveAtAll();


        }
    }
}
