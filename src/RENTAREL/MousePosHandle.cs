/*
 * Turns the player's press and drag into car movement and soldier launches. While the game state
 * is Runtime, a press that did not start over UI lets horizontal drag move the car, clamped to x
 * between -33 and 33, and fires a level-1 shot each time the fire interval has passed. Each shot
 * adds to a charge counter capped at 30. Once the counter is full, further shots replay the charge
 * effect and show the release hint, and releasing fires a stronger shot and resets the counter.
 * The gun level chosen by ChangeGunLv selects one of three gun models and how many soldiers each
 * shot spawns.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RENTAREL
{
    public class MousePosHandle
    {
        MainMono Com = null;

        private Vector2 m_v2Scene;

        private LayerMask canDrag;

        private Vector3 m_v3LastPos;

        /// <summary>
        /// True when the current press began over a UI element. While it is set, dragging neither
        /// moves the car nor fires, and release clears it.
        /// </summary>
        private bool m_isEnterUI;

        /// <summary>
        /// Pointer position from the previous drag frame, so that each frame moves the car only by
        /// that frame's pointer movement.
        /// </summary>
        Vector3 startPos;
        private Quaternion forword = Quaternion.Euler(Vector3.zero);
        private Quaternion back = Quaternion.Euler(new Vector3(0, 180, 0));
        private Transform car;
        private Transform firePos;
        private Transform OwnSoldier;
        strDelay str;
        /// <summary>
        /// Seconds since the last shot, compared against __GetFireTime.
        /// </summary>
        private float timer;
        /// <summary>
        /// Shots counted toward the charged release, kept between 0 and 30. It drives the slider
        /// fill and the particle alpha.
        /// </summary>
        private int boCount;
        /// <summary>
        /// Current gun level, 1 to 3. __Fire uses gunLv - 1 to index the animator list and gunLv to
        /// choose the spawn pattern.
        /// </summary>
        private int gunLv = 0;
        private Image imgSld;
        GameData gameData;
        List<GameObject> gunList;
        List<Animator> gunAnimatorList;
        GameObject nengLiang;
        GameObject boomTX;

        bool isCanBoom;
        public void Init()
        {
            __Init();
        }
        public void SetCom(MainMono com)
        {
            __SetCom(com);
        }

        public void RemoveAtAll()
        {
            __RemoveAtAll();
        }
        /// <summary>
        /// Shows only the gun at index lv - 1 and hides the other two. Example: lv 2 shows child 1
        /// and hides children 0 and 2. Any lv outside 1 to 3 hides all three guns.
        /// </summary>
        public void ChangeGunLv(int lv)
        {
            for (int i = 0; i < 3; i++)
            {
                if (i == lv - 1)
                {
                    gunList[i].SetActive(true);
                }
                else
                {
                    gunList[i].SetActive(false);
                }
            }
            gunLv = lv;
        }

        public void InitGun()
        {
            __InitGun();
        }

        #region 封装
        public void __Init()
        {
            gameData = MainManager.Instance.GetGameData();
            MainManager.Instance.RegisterUpdate(__Update);

            m_v2Scene = new Vector2(Screen.width, Screen.height);
            canDrag = 256;
            car = GameObject.Find("car").transform;
            firePos = car.Find("firePos");
            OwnSoldier = GameObject.Find("OwnSolider").transform;
            nengLiang = car.Find("nengliang").gameObject;
            boomTX = car.Find("baoqi").gameObject;
            imgSld = car.Find("Canvas/imgSld").GetComponent<Image>();
            // Starting far above any fire interval makes the first drag frame fire at once.
            timer = 100;
            gunList = new List<GameObject>();
            gunAnimatorList = new List<Animator>();
            // Expects the car's first child to have at least three children, the gun models for
            // levels 1 to 3 in that order, each with an Animator.
            for (int i = 0; i < 3; i++)
            {
                gunList.Add(car.GetChild(0).GetChild(i).gameObject);
                gunAnimatorList.Add(car.GetChild(0).GetChild(i).GetComponent<Animator>());
            }
            ChangeGunLv(1);
        }

        public void __SetCom(MainMono com)
        {
            Com = com;
        }
        private void __InitGun()
        {
            // Resets the charge, the gun level and isCanBoom for a new round.
            boCount = 0;
            ChangeGunLv(1);
            isCanBoom = true;
        }

        void __Update()
        {
            if (MainManager.Instance.State == GameState.Runtime)
            {

                if (Input.GetMouseButtonDown(0))
                {
                    // The UI test runs only on press, and its result holds for the whole drag.
                    __EtnerUICheck();
                    if (!m_isEnterUI)
                    {
                        startPos = Input.mousePosition;
                    }
                }
                // The timer advances in every Runtime frame, even with no press, so a new drag
                // fires on its first frame once the interval has passed.
                timer += Time.deltaTime;
                if (Input.GetMouseButton(0) && !m_isEnterUI)
                {
                    m_v3LastPos = Input.mousePosition;

                    // Example: if the pointer moved 100 pixels right since the last frame, the car
                    // moves 9 units right (100 * 0.09). The step depends on pixels moved, not on
                    // frame time.
                    car.transform.position = car.transform.position + (m_v3LastPos.x - startPos.x) * 0.09f * Vector3.right;
                    if (car.transform.position.x >= 33)
                    {
                        car.transform.position = new Vector3(33, car.transform.position.y, car.transform.position.z);
                    }
                    if (car.transform.position.x <= -33)
                    {
                        car.transform.position = new Vector3(-33, car.transform.position.y, car.transform.position.z);
                    }
                    // Storing the current position makes the next frame use only the new movement.
                    startPos = m_v3LastPos;
                    if (timer >= __GetFireTime())
                    {
                        boCount++;
                        // Ordinary shots raise the count to 30 with no effect. The next shot makes
                        // it 31, which shows the effect and sets it back to 30, so every later
                        // shot while the counter is full replays the effect.
                        if (boCount > 30)
                        {
                            isCanBoom = false;
                            ///爆炸加班的TX播放
                            if (str != null)
                            {
                                // Cancelling the earlier hide call keeps it from cutting the
                                // replayed effect short.
                                ToolsManager.Instance.RemoveDelay(str);
                            }
                            // Deactivating the object before activating it restarts the effect
                            // even when it is already showing.
                            boomTX.gameObject.SetActive(false);
                            boomTX.gameObject.SetActive(true);
                            str = ToolsManager.Instance.DelayCall(1f, () =>
                            {
                                boomTX.gameObject.SetActive(false);
                            });
                            boCount = 30;
                            UIManager.Instance.GetPanel<Panel_Game>().ImgSongKai(true);
                        }
                        ///一直短按生产的士兵
                        __Fire(1);
                        timer = 0;
                    }
                }
                if (Input.GetMouseButtonUp(0))
                {
                    m_isEnterUI = false;
                    // Only a full counter releases the strong shot. A partial charge keeps its
                    // count for the next press.
                    if (boCount == 30)
                    {
                        ///每次松手后，计数爆发了几个小兵
                        UIManager.Instance.GetPanel<Panel_Game>().ImgSongKai(false);
                        // The strong shot uses soldier level 5 plus gameData.qiangHuaLv. Example:
                        // qiangHuaLv 2 gives level 7 for each soldier the gun spawns.
                        __Fire(5 + gameData.qiangHuaLv);
                        boCount = 0;
                    }
                    // The guidance panel is shown after every release while the current level is
                    // below 5.
                    if (MainManager.Instance.GetGameData().currentLV < 5)
                    {
                        UIManager.Instance.ShowPanel<PanelBeginnerGuidance>(panelLevel.Normal);
                    }
                }
            }
            // These run in every state, so the slider and particle alpha follow boCount even
            // outside Runtime. Example: boCount 15 gives 0.5.
            imgSld.fillAmount = boCount / 30f;
            nengLiang.transform.GetChild(1).GetComponent<ParticleSystem>().startColor = new Color(1, 1, 1, boCount / 30f);
        }

        float __GetFireTime()
        {
            // Example: fireTimeLv 10 gives 0.5 - 0.2 = 0.3 s between shots. At fireTimeLv 25 the
            // result is 0, and a shot fires on every drag frame.
            return 0.5f - gameData.fireTimeLv * 0.02f;
        }

        void __Fire(int soldierLv)
        {
            ///Gun播动画
            gunAnimatorList[gunLv - 1].Play("Attack", 0, 0);
            ///播放开枪音效
            ToolsManager.Instance.PlayAudio((int)AudioLv.shoot);
            AndroidInvoke.LyGame.Shock(30, 30);
            // Gun level 1 spawns one soldier at firePos. Level 2 spawns two, 2 units to either
            // side. Level 3 adds a third 4 units ahead. Any other level spawns none.
            switch (gunLv)
            {
                case 1:
                    {
                        MainManager.Instance.CreateSoldier(firePos.position, forword, OwnSoldier, soldierLv);
                        break;
                    }
                case 2:
                    {
                        MainManager.Instance.CreateSoldier(firePos.position + Vector3.right * 2, forword, OwnSoldier, soldierLv);
                        MainManager.Instance.CreateSoldier(firePos.position + Vector3.right * -2, forword, OwnSoldier, soldierLv);
                        break;
                    }
                case 3:
                    {
                        MainManager.Instance.CreateSoldier(firePos.position + Vector3.right * 2, forword, OwnSoldier, soldierLv);
                        MainManager.Instance.CreateSoldier(firePos.position + Vector3.right * -2, forword, OwnSoldier, soldierLv);
                        MainManager.Instance.CreateSoldier(firePos.position + Vector3.forward * 4, forword, OwnSoldier, soldierLv);
                        break;
                    }
            }
        }
        void __EtnerUICheck()
        {
            // Uses the first touch's fingerId as the pointer id for the UI hit test.
            int fingerId = Input.GetTouch(0).fingerId;
            m_isEnterUI = EventSystem.current.IsPointerOverGameObject(fingerId);
        }

        /// <summary>
        /// Puts the gun back to level 1 and the car back at x = 0 while keeping its height and
        /// depth.
        /// </summary>
        private void __RemoveAtAll()
        {
            ChangeGunLv(1);
            car.position = new Vector3(0, car.position.y, car.position.z);
        }


        #endregion

    }
}
