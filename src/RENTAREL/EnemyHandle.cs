/*
 * Runs enemy units as pooled objects. EnemyHandle keeps enemies in play in a dictionary keyed by
 * their model GameObject and keeps hidden ones in a list, and it reuses a hidden Enemy before
 * loading a new model. On each fixed step while the game state is Runtime, every living enemy in
 * play either drives its rigidbody forward at a fixed speed or holds still while frozen. When an
 * enemy's hit points reach zero it turns heavy and draggy. 0.3 s later it hides itself, calls
 * MainManager.RecycleEnemyToPool and adds one point of score. A global freeze stops every enemy in
 * play for 5 s, and RemoveAtAll hides every enemy in play and moves it to the idle list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENTAREL
{
    /// <summary>
    /// One enemy and its state. The model, transform, rigidbody and animator are fetched once in
    /// __CreateEnemy and kept for every later spawn through __CountProperty.
    /// </summary>
    public class Enemy
    {
        /// <summary>
        /// Set once hit points reach zero. __Updata then stops steering the body, and
        /// SoldierPKEnemy skips the enemy. __Init clears it again on respawn.
        /// </summary>
        public bool isDie;

        public int m_Hp;
        public GameObject m_objModel;
        Transform m_tranModel;
        Rigidbody m_rigidbody;
        Animator m_animator;
        /// <summary>
        /// False while frozen. The 5 s call set up in __BingFeng makes it true again, and __Init
        /// also resets it, so a respawned enemy never starts frozen.
        /// </summary>
        bool isCanMove = true;
        /// <summary>
        /// Handle of the pending unfreeze call, kept so a new freeze or __RemoveAtAll can cancel
        /// it.
        /// </summary>
        strDelay str;
        /// <summary>
        /// Handle of the pending Die call, kept so __RemoveAtAll can cancel it.
        /// </summary>
        strDelay strDie;
        
        ///*********************接口*********************
        public void Init()
        {
            __Init();
        }
        public void RemoveAtAll()
        {
            __RemoveAtAll();
        }

        public void Updata()
        {
            __Updata();
        }

        /// <summary>
        /// Only acts while no model has been loaded. On an Enemy that already has one it does
        /// nothing, so pooled enemies are respawned through CountProperty instead.
        /// </summary>
        public void CreateEnemy(Vector3 pos, Quaternion rota, Transform part, int hp)
        {
            __CreateEnemy(pos, rota, part, hp);
        }

        public void CountProperty(Vector3 pos, Quaternion rota, int hp)
        {
            __CountProperty(pos, rota, hp);
        }

        public void ReduceHp(int hp)
        {
            __ReduceHp(hp);
        }
        public void BingFeng()
        {
            __BingFeng();
        }




        ///*********************封装*********************
        void __Init()
        {
            // Restores what death and freezing change: mass and drag go back from 10000 to 1 and
            // 10, and animation speed goes back from a possible 0 to 1.
            isDie = false;
            isCanMove = true;
            m_animator.speed = 1;
            m_rigidbody.mass = 1;
            m_rigidbody.drag = 10;
        }
        void __ReduceHp(int hp)
        {
            
            // Example: hp 3 hit by 1 leaves 2, and nothing else happens. At hp 1 the same hit
            // reaches 0 and the death path runs. Any hit that takes hp below zero takes the same
            // path.
            m_Hp -= hp;
            if (m_Hp <= 0)
            {
                isDie = true;
                // Mass and drag of 10000 make the body nearly immovable for the 0.3 s before Die
                // hides it, because __Updata no longer sets its velocity once isDie is true.
                m_rigidbody.mass = 10000;
                m_rigidbody.drag = 10000;
                strDie = ToolsManager.Instance.DelayCall(0.3f, Die);
            }
        }
        /// <summary>
        /// Runs 0.3 s after death. The effect is placed 3 units above the model before the model is
        /// hidden and recycled, and each completed death adds 1 to the score.
        /// </summary>
        void Die()
        {
            /// 播放死亡特效
            ToolsManager.Instance.ShowEffectPool("Die_Red", m_tranModel.position + Vector3.up * 3, Vector3.zero, 2);
            m_objModel.SetActive(false);
            MainManager.Instance.RecycleEnemyToPool(m_objModel, this);
            MainManager.Instance.AddScore(1);
        }

        void __CreateEnemy(Vector3 pos, Quaternion rota, Transform part, int hp)
        {
            // The null check makes this a one-time load. Hit points are applied here only together
            // with the new model.
            if(m_objModel == null)
            {
                m_objModel = ToolsManager.Instance.ResourcesLoad("Soldier/enemy", pos, rota, part);
                m_tranModel = m_objModel.transform;
                m_rigidbody = m_tranModel.GetComponent<Rigidbody>();
                m_animator = m_tranModel.GetComponentInChildren<Animator>();
                m_Hp = hp;
                __Init();
            }
        }
        /// <summary>
        /// Respawns a pooled enemy by moving and reactivating its existing model and resetting its
        /// hit points. The parent given at first creation is kept.
        /// </summary>
        void __CountProperty(Vector3 pos, Quaternion rota, int hp)
        {
            m_tranModel.position = pos;
            m_tranModel.rotation = rota;
            m_objModel.SetActive(true);
            m_Hp = hp;
            __Init();
        }

        void __Updata()
        {
            // A dead enemy is skipped, so its body keeps the heavy settings from __ReduceHp.
            if (!isDie)
            {
                if (isCanMove)
                {
                    m_animator.speed = 1;
                    // Velocity is assigned on every fixed step rather than added, so the enemy
                    // moves at a constant 16.8 units per second along its own forward axis.
                    m_rigidbody.velocity = m_tranModel.forward * 16.8f;
                }
                else
                {
                    // Freezing also pauses the animation, and the speed returns to 1 on the first
                    // step after isCanMove is set again.
                    m_animator.speed = 0;
                    m_rigidbody.velocity = Vector3.zero;
                }
            }
        }

        void __BingFeng()
        {
            isCanMove = false;
            // Frozen again within 5 s, the earlier timer is cancelled, so the 5 s start anew.
            ToolsManager.Instance.RemoveDelay(str);
            str = ToolsManager.Instance.DelayCall(5, () => { isCanMove = true; });
        }

        void __RemoveAtAll()
        {
            // A dying enemy is pooled here, so its pending Die must neither pool it again nor score.
            ToolsManager.Instance.RemoveDelay(strDie);
            m_objModel.SetActive(false);
            // Cancels a pending unfreeze so it does not fire after the enemy has been hidden.
            if(str!= null)
            {
                ToolsManager.Instance.RemoveDelay(str);
            }
        }



    }





    /// <summary>
    /// Owns the enemy pool. Init must run before any other call, because it creates both
    /// collections and registers the per-step update with MainManager.
    /// </summary>
    public class EnemyHandle
    {
        /// <summary>
        /// Public so that SoldierHandle can find the Enemy behind a collided GameObject.
        /// </summary>
        public Dictionary<GameObject, Enemy> m_enemyDic;

        MainMono Com;
        List<Enemy> m_noUseEnemyList;


        ///*********************接口*********************
        public void SetCom(MainMono com)
        {
            Com = com;
        }

        public void Init()
        {
            __Init();
        }

        public void RemoveAtAll()
        {
            __RemoveAtAll();

        }
        /// <summary>
        /// 生成敌方小兵，没有空船就创建一个
        /// 有的话就创建一个出来
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="rota"></param>
        /// <param name="part"></param>
        /// <param name="hp"></param>
        public void CreateEnemy(Vector3 pos, Quaternion rota, Transform part, int hp)
        {
            __CreateEnemy(pos, rota, part, hp);
        }

        public void RecycleEnemyToPool(GameObject enemyObj, Enemy enemy)
        {
            __RecycleEnemy(enemyObj, enemy);
        }


        public void BingFeng()
        {
            __BingFeng();
        }


        ///*********************封装*********************
        void __Init()
        {
            m_enemyDic = new Dictionary<GameObject, Enemy>();
            m_noUseEnemyList = new List<Enemy>();
            MainManager.Instance.RegisterFixedUpdate(__Updata);
        }
        /// <summary>
        /// 生成敌方小兵，没有空船就创建一个
        /// 有的话就创建一个出来
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="rota"></param>
        /// <param name="part"></param>
        /// <param name="hp"></param>
        void __CreateEnemy(Vector3 pos, Quaternion rota, Transform part, int hp)
        {

            Enemy enemy;
            // Takes the idle enemy at index 0, so hidden enemies are handed out in the order they
            // were recycled.
            if (m_noUseEnemyList.Count > 0)
            {
                enemy = m_noUseEnemyList[0];
                m_noUseEnemyList.RemoveAt(0);
                enemy.CountProperty(pos, rota, hp);
            }
            else
            {
                enemy = new Enemy();
                enemy.CreateEnemy(pos, rota, part, hp);
            }
            // A reused model was taken out of the dictionary when recycled or cleared, so it is
            // normally added again here. The ContainsKey check keeps Add from throwing on a model
            // that is already present.
            if (!m_enemyDic.ContainsKey(enemy.m_objModel))
            {
                m_enemyDic.Add(enemy.m_objModel, enemy);
            }
        }
        void __Updata()
        {
            // Enemies only move while the game is in Runtime. In any other state their last
            // velocity is left untouched.
            if (MainManager.Instance.State == GameState.Runtime)
            {
                foreach (Enemy item in m_enemyDic.Values)
                {
                    item.Updata();
                }
            }
        }
        void __BingFeng()
        {
            // Only enemies in play are frozen. Hidden pooled enemies are not frozen, and __Init
            // clears the frozen state when they respawn.
            foreach (Enemy item in m_enemyDic.Values)
            {
                item.BingFeng();
            }
        }
        void __RecycleEnemy(GameObject enemyObj, Enemy enemy)
        {
            // Moves the enemy from the active dictionary to the idle list. Remove does nothing for
            // a key that is not present.
            m_enemyDic.Remove(enemyObj);
            m_noUseEnemyList.Add(enemy);
        }

        void __RemoveAtAll()
        {
            // Enemy.RemoveAtAll does not touch m_enemyDic, so the enemy can be handled inside the
            // loop. The dictionary is cleared only after the loop ends.
            foreach (Enemy item in m_enemyDic.Values)
            {
                item.RemoveAtAll();
                m_noUseEnemyList.Add(item);
            }
            m_enemyDic.Clear();
        }
    }
}
