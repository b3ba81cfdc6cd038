/*
 * Runs one play session: it picks and creates the level object, switches MainManager's state,
 * opens the game, pass and fail panels, and runs a countdown on coin levels. Init must run first,
 * because it caches the game data that level loading reads. Exiting tears down the current level
 * and at once loads the object for whatever currentLV holds at that moment, so the stage number
 * must be updated before an exit if the next stage is wanted.
 */
using UnityEngine;
using DG.Tweening;

namespace RENTAREL
{
    /// <summary>
    /// 关卡相关逻辑处理
    /// </summary>
    public class LevelHandle
    {
        /// <summary> 固定为金币关或者掉落金币关关卡 </summary>
        public bool isCoinLv = true;

        /// <summary> 计时器，用于控制生成特殊关卡的计时器 </summary> 
        public int CoinLvTimer = -1;

        /// <summary> 目前的关卡 </summary>
        public int CurLevel;

        /// <summary> 储存才的所有的关卡位置 </summary>
        public GameObject m_LvObj;

        private MainMono Com;
        private Transform m_LvTrans;
        private GameData gameData;
        private int currentScore;
        private GameObject lvObj;
        private strDelay str;

        /// <summary>
        /// 设置外部组件
        /// </summary>
        /// <param name="com"></param>
        public void SetCom(MainMono com)
        {
            __SetCom(com);
        }

        public void Init()
        {
            __Init();
        }

        public void ExitGame()
        {
            __ExitGame();
        }

        public void EnterGame()
        {
            __EnterGame();
        }

        public void EnterNext()
        {
            __EnterNext();
        }

        public void RestartGame()
        {
            __RestartGame();
        }

        public void RemoveAtAll()
        {
            __RemoveAtAll();
        }

        /// <summary>
        /// 关卡胜利
        /// </summary>
        public void ToWin(bool bo)
        {
            __ToWin(bo);
        }

        /// <summary>
        /// 关卡失败
        /// </summary>
        public void ToFalied()
        {
            __ToFalied();
        }

        /// <summary>
        /// 初始化所有关卡数据
        /// </summary>
        public void Reset()
        {
            __Reset();
        }

        public void AddScore(int score)
        {
            currentScore += score;
        }
        public int GetSocre()
        {
            return currentScore;
        }

        public void GameFail()
        {
            __GameFail();
        }

        public void GamePass()
        {
            __GamePass();
        }

        public void DestroyAllObj()
        {
            __DestroyGameObj();
        }

        public void JiShi()
        {
            __JiShi();
        }

        private void __Init()
        {
            gameData = MainManager.Instance.GetGameData();
            __LoadLV();
        }

        private void __Update()
        {

        }

        private void __LoadLV()
        {
            // The coin branch needs currentLV above 3, currentLV % 5 == 1 (6, 11, 16 and so on),
            // and isCoinLv false at the time of the call. __EnterGame sets isCoinLv to true, so
            // the first load after an entry always takes the normal branch and clears the flag.
            if(gameData.currentLV > 3&& gameData.currentLV % 5 == 1 && !isCoinLv)
            {
                // 20 is also the value __EnterGame checks to start the countdown.
                CoinLvTimer = 20;
                isCoinLv = true;

                // Random.Range(1, 4) with ints picks 1, 2 or 3, because the upper bound is
                // excluded.
                lvObj = ToolsManager.Instance.ResourcesLoad("Lv/" + "LvCoin_" + Random.Range(1, 4), Vector3.zero, Quaternion.identity);
            }
            else
            {
                CoinLvTimer = -1;
                isCoinLv = false;

                int level = gameData.currentLV;
                if (level > 30)
                {
                    // Past 30, a normal stage reuses one of layouts 1 to 30 at random.
                    level = Random.Range(1, 31);
                }

                lvObj = ToolsManager.Instance.ResourcesLoad("Lv/" + "Lv_" + level, Vector3.zero, Quaternion.identity);
            }


        }

        private void __JiShi()
        {
            // str keeps the newest scheduled callback so __ExitGame can cancel whichever one is
            // pending.
            str = ToolsManager.Instance.DelayCall(1, () =>
            {
                // Starting from 20 the callback runs 20 times: 19 runs reschedule, and the run
                // that brings the timer to 0 ends the level.
                CoinLvTimer--;
                if (CoinLvTimer > 0)
                {
                    JiShi();
                }
                else
                {
                    // Timing out counts as a pass. lvObj is left in place until the next
                    // __ExitGame destroys it.
                    MainManager.Instance.State = GameState.Stop;

                    ToolsManager.Instance.RemoveAtAllEffect();
                    MainManager.Instance.RemoveAtAll();
                    UIManager.Instance.ShowPanel<Panel_GamePass>();
                }
            });
        }

        private void __SetCom(MainMono com)
        {
            Com = com;
        }

        private void __EnterGame()
        {
            isCoinLv = true;
            MainManager.Instance.State = GameState.Runtime;
            currentScore = 0;
            UIManager.Instance.ShowPanel<Panel_Game>();
            MainManager.Instance.InitGun();
            if (CoinLvTimer == 20)
            {
                JiShi();
            }

            // __GetCurLevel also refreshes the public CurLevel field, so stages below 5 show the
            // beginner guidance on every entry.
            if(__GetCurLevel()<5)
            {
                UIManager.Instance.ShowPanel<PanelBeginnerGuidance>();
            }
        }
        private void __EnterNext()
        {
            // Next and restart run the same sequence; which stage loads depends only on currentLV
            // when __ExitGame runs.
            __ExitGame();
            __EnterGame();
        }

        private void __RestartGame()
        {
            __ExitGame();
            __EnterGame();
        }

        private void __DestroyGameObj()
        {
            ToolsManager.Instance.RemoveAtAllEffect();
            MainManager.Instance.RemoveAtAll();
        }

        private void __ExitGame()
        {
            // Cancels a pending countdown callback so it cannot end the following level.
            if(str != null)
            {
                ToolsManager.Instance.RemoveDelay(str);
            }
            
            MainManager.Instance.State = GameState.Stop;

            ToolsManager.Instance.RemoveAtAllEffect();
            MainManager.Instance.RemoveAtAll();
            // The old level object is destroyed before __LoadLV replaces lvObj.
            ToolsManager.Instance.DestroyObj(lvObj);

            __LoadLV();
        }

        private void __GameFail()
        {
            // Failing only stops the game and shows the panel; the level object stays until an
            // exit.
            MainManager.Instance.State = GameState.Stop;

            UIManager.Instance.ShowPanel<Panel_GameFail>();
        }

        private void __GamePass()
        {
            __ExitGame();
            UIManager.Instance.ShowPanel<Panel_GamePass>();
        }

        private int __GetCurLevel()
        {
            CurLevel = MainManager.Instance.GetGameData().currentLV;
            return CurLevel;
        }

        private void __ToWin(bool bo)
        {
        }

        private void __ToFalied()
        {

        }



        private void __RemoveAtAll()
        {
            // Unity's bool conversion is false for an unassigned or destroyed object, so either
            // case is skipped. This touches m_LvObj, not the lvObj created by __LoadLV.
            if (m_LvObj)
            {
                ToolsManager.Instance.DestroyObj(m_LvObj);
            }
        }

        private void __Reset()
        {
            // Writes the CurLevel key only; the cached gameData and its currentLV are not changed
            // here.
            PlayerPrefs.SetInt("CurLevel", 1);
        }
    }
}
