/*
 * Runs the player's soldiers as pooled objects, using the same scheme as the enemies: an active
 * dictionary keyed by model GameObject plus an idle list. A soldier's hit points also set its size
 * and mass: 1 hp gives a normal-sized blue soldier, and more gives a larger yellow one. On each
 * fixed step during Runtime, a living soldier past its 0.3 s start delay turns toward its target,
 * if it has one, and moves forward at 29 units per second. SoldierHandle routes collisions by
 * GameObject. A soldier meeting an enemy costs each side 1 hp, a soldier entering barracks hands
 * its hp to them and dies, and a prop spawns copies that carry the prop list so the same prop
 * cannot copy them again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENTAREL
{
    public class Soldier
    {
        ///model参数
        public bool isDie = false;
        /// <summary>
        /// Force added once when a non-copy soldier spawns. Copies get none.
        /// </summary>
        private int forwordForce = 80000;
        public int m_Hp;
        public Transform target = null;
        public GameObject m_objModel;
        /// <summary>
        /// Props this soldier has already passed. Each soldier owns its own list, and a prop found
        /// in it no longer copies the soldier.
        /// </summary>
        public List<GameObject> m_propList;
        Transform m_tranModel;
        Rigidbody m_rigidbody;
        SkinnedMeshRenderer m_skinMeshRenderer;
        /// <summary>
        /// Set by __Init from the spawn hp and not changed by damage. It picks the yellow or blue
        /// death effect.
        /// </summary>
        bool isBig;
        /// <summary>
        /// False for 0.3 s after every spawn. During that time __Updata leaves the velocity to
        /// physics and the spawn force.
        /// </summary>
        bool isMove;
        /// <summary>
        /// Handle of the pending start-delay call, cancelled in DisableObj.
        /// </summary>
        strDelay str;
        strDelay strDie;

        ///*********************接口*********************
        ///士兵管理层就是管理士兵的移动和攻击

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
        /// 生成士兵，没有空船就创建一个
        /// 有的话就创建一个出来
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="rota"></param>
        /// <param name="part"></param>
        /// <param name="hp"></param>
        public void CreateSoldier(Vector3 pos, Quaternion rota, Transform part, int hp, List<GameObject> propList = null, bool isCopy = false)
        {
            __CreateSoldier(pos, rota, part, hp, propList, isCopy);
        }

        public void CountProperty(Vector3 pos, Quaternion rota, int hp, List<GameObject> propList = null, bool isCopy = false)
        {
            __CountProperty(pos, rota, hp, propList, isCopy);
        }

        public void ReduceHp(int hp)
        {
            __ReduceHp(hp);
        }
        /// <summary>
        /// Appends without checking for duplicates. __CopySoldier checks before calling it.
        /// </summary>
        public void AddPropList(GameObject prop)
        {
            m_propList.Add(prop);
        }

        /// <summary>
        /// 修改目标
        /// </summary>
        /// <param name="tar"></param>
        public void SetTarget(Transform tar)
        {
            __SetTarget(tar);
        }

        ///*********************封装*********************
        void __Init()
        {
            isDie = false;
            target = null;
            // Example: hp 1 gives scale 1 and the blue material. hp 5 gives 1.5 + 5 * 0.0666 =
            // 1.833 and the yellow material. Mass is 10 per hp, so hp 5 weighs 50.
            if (m_Hp <= 1)
            {
                m_tranModel.localScale = Vector3.one;
                isBig = false;
                m_skinMeshRenderer.material = ToolsManager.Instance.ResourcesLoadMaterial("Material/Blue");
            }
            else
            {
                m_tranModel.localScale = Vector3.one * (1.5f + m_Hp * 0.0666f);
                isBig = true;
                m_skinMeshRenderer.material = ToolsManager.Instance.ResourcesLoadMaterial("Material/Yellow");
            }
            m_rigidbody.drag = 10;
            m_rigidbody.mass = 10 * m_Hp;
            isMove = false;
            // Until this call fires, __Updata does not set velocity, so a new soldier moves only
            // under the spawn force for 0.3 s.
            str = ToolsManager.Instance.DelayCall(0.3f, () => { isMove = true; });                                       
        }

        void __ReduceHp(int hp)
        {
            // Example: hp 4 hit by 1 leaves 3, giving scale 1 + 0.15 + 0.25 = 1.4 and mass 30. hp
            // 2 hit by 1 leaves 1, giving scale 1 and mass 10. The material and isBig stay as
            // __Init set them.
            m_Hp -= hp;
            if (m_Hp <= 0)
            {
                ToolsManager.Instance.PlayAudio((int)AudioLv.SoldierDie);
                isDie = true;
                if (isBig)
                {
                    ToolsManager.Instance.ShowEffectPool("Die_Yollow", m_tranModel.position + Vector3.up * 3, Vector3.zero, 2);
                }
                else
                {
                    ToolsManager.Instance.ShowEffectPool("Die_Blue", m_tranModel.position + Vector3.up * 3, Vector3.zero, 2);
                }
                // Heavy settings keep the dying body nearly still for the 0.3 s before DisableObj
                // hides it.
                m_rigidbody.mass = 10000;
                m_rigidbody.drag = 10000;
                // Handle kept so __RemoveAtAll can cancel the pending DisableObj.
                strDie = ToolsManager.Instance.DelayCall(0.3f, DisableObj);
            }
            else if (m_Hp == 1)
            {
                m_tranModel.localScale = Vector3.one;
                
            }
            else
            {
                m_tranModel.localScale = Vector3.one * (1 + m_Hp * 0.05f + 0.25f);
            }
            // Mass follows hp only while the soldier lives, so the death settings above are not
            // overwritten.
            if (m_Hp > 0)
            {
                m_rigidbody.mass = 10 * m_Hp;
            }
        }

        /// <summary>
        /// Cancels the start-delay call if the soldier dies within 0.3 s of spawning. Otherwise
        /// that call could fire after the soldier is respawned from the pool and end the new
        /// soldier's delay early.
        /// </summary>
        void DisableObj()
        {
            if (str != null)
            {
                ToolsManager.Instance.RemoveDelay(str);
            }
            m_objModel.SetActive(false);
            MainManager.Instance.RecycleSoldierToPool(m_objModel, this);

        }
      

        void __CreateSoldier(Vector3 pos, Quaternion rota, Transform part, int hp, List<GameObject> propList = null, bool isCopy = false)
        {
            // The null check makes this a one-time load. Later spawns of the same Soldier go
            // through __CountProperty.
            if (m_objModel == null)
            {
                m_objModel = ToolsManager.Instance.ResourcesLoad("Soldier/soldier", pos, rota, part);
                m_tranModel = m_objModel.transform;
                // Expects the skinned mesh on the first child of the model's first child, because
                // __Init swaps its material.
                m_skinMeshRenderer = m_tranModel.GetChild(0).GetChild(0).GetComponent<SkinnedMeshRenderer>();
                m_Hp = hp;
                m_rigidbody = m_tranModel.GetComponent<Rigidbody>();
                // A fresh list, so later AddPropList calls on this soldier leave the caller's list
                // unchanged.
                m_propList = new List<GameObject>();
                if (propList != null)
                {
                    for (int i = 0; i < propList.Count; i++)
                    {
                        m_propList.Add(propList[i]);
                    }
                }
                __Init();
                if (!isCopy)
                {
                    m_rigidbody.AddForce(Vector3.forward * forwordForce);
                }
            }

        }

        void __CountProperty(Vector3 pos, Quaternion rota, int hp, List<GameObject> propList = null, bool isCopy = false)
        {
            // Reuses the existing model, so the parent given when it was first loaded is kept.
            m_tranModel.position = pos;
            m_tranModel.rotation = rota;
            m_objModel.SetActive(true);
            m_Hp = hp;
            m_propList = new List<GameObject>();
            if (propList != null)
            {
                for (int i = 0; i < propList.Count; i++)
                {
                    m_propList.Add(propList[i]);
                }
            }
            // __Init needs m_Hp set first, because scale, mass and material come from it.
            __Init();
            if (!isCopy)
            {
                m_rigidbody.AddForce(Vector3.forward * forwordForce);
            }
        }

        void __Updata()
        {
            if (!isDie && isMove)
            {
                // Unity's object truth test treats a destroyed target as none. With no target the
                // soldier keeps its current heading.
                if (target)
                {
                    m_tranModel.LookAt(target.position);
                }

                // Velocity is assigned every step rather than added, so speed stays at 29 whatever
                // the mass.
                m_rigidbody.velocity = m_tranModel.forward * 29;

            }
        }
        /// <summary>
        /// 修改目标
        /// </summary>
        /// <param name="tar"></param>
        void __SetTarget(Transform tar)
        {
            target = tar;
        }

        void __RemoveAtAll()
        {
            // A falling soldier is pooled here, so its pending DisableObj must not pool it again.
            ToolsManager.Instance.RemoveDelay(strDie);
            m_objModel.SetActive(false);
        }
    }

    /// <summary>
    /// Owns the soldier pool and resolves soldier collisions by GameObject. Init must run first,
    /// because it creates both collections and registers the per-step update.
    /// </summary>
    public class SoldierHandle
    {
        MainMono Com;

        ///已经运用中的士兵
        Dictionary<GameObject, Soldier> m_ownSoldierDic;
        /// <summary>
        /// Hidden soldiers ready for reuse. The oldest entry is taken first.
        /// </summary>
        List<Soldier> m_noUseSoldierList;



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
        /// 生成士兵，没有空船就创建一个
        /// 有的话就创建一个出来
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="rota"></param>
        /// <param name="part"></param>
        /// <param name="hp"></param>
        public void CreateSoldier(Vector3 pos, Quaternion rota, Transform part, int hp, List<GameObject> propList = null)
        {
            __CreateSoldier(pos, rota, part, hp, propList);
        }




        /// <summary>
        /// 复制士兵
        /// </summary>
        /// <param name="soldierObj"></param>
        /// <param name="prop"></param>
        /// <param name="count"></param>
        public void CopySoldier(GameObject soldierObj, GameObject prop, int count)
        {
            __CopySoldier(soldierObj, prop, count);
        }
        /// <summary>
        /// 士兵回收入空船
        /// </summary>
        /// <param name="soldierObj"></param>
        /// <param name="soldier"></param>
        public void RecycleSoldierToPool(GameObject soldierObj, Soldier soldier)
        {
            __RecycleSoldierToPool(soldierObj, soldier);
        }

        /// <summary>
        /// 士兵PK敌人
        /// </summary>
        /// <param name="soldierObj"></param>
        /// <param name="enemyObj"></param>
        public void SoldierPKEnemy(GameObject soldierObj, GameObject enemyObj)
        {
            __SoldierPKEnemy(soldierObj, enemyObj);
        }

        /// <summary>
        /// 士兵设置目标
        /// </summary>
        /// <param name="soldierObj"></param>
        /// <param name="tar"></param>
        public void SoldierSetTarget(GameObject soldierObj, Transform tar)
        {
            __SoldierSetTarget(soldierObj, tar);
        }
        /// <summary>
        /// 士兵进敌人的老窝
        /// </summary>
        /// <param name="soldierObj"></param>
        /// <param name="barracks"></param>
        public void SoldierIntoBarracks(GameObject soldierObj, GameObject barracks)
        {
            __SoldierIntoBarracks(soldierObj, barracks);
        }

        /// <summary>
        /// 锤死士兵
        /// </summary>
        /// <param name="soldierObj"></param>
        public void SoldierDie(GameObject soldierObj)
        {
            __SoldierDie(soldierObj);
        }

        /// <summary>
        /// 士兵受伤
        /// </summary>
        /// <param name="soldierObj"></param>
        /// <param name="attackValue"></param>
        public void SoldierBeAttack(GameObject soldierObj, int attackValue)
        {
            __SoldierBeAttack(soldierObj, attackValue);
        }
        /// <summary>
        /// 获取士兵血量
        /// </summary>
        /// <param name="soldierObj"></param>
        /// <returns></returns>
        public int GetSoldierHP(GameObject soldierObj)
        {
            return __GetSoldierHP(soldierObj);
        }

        ///*********************封装*********************
        void __Init()
        {
            m_ownSoldierDic = new Dictionary<GameObject, Soldier>();
            m_noUseSoldierList = new List<Soldier>();

            MainManager.Instance.RegisterFixedUpdate(__Updata);
        }
        /// <summary>
        /// 生成士兵，没有空船就创建一个
        /// 有的话就创建一个出来
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="rota"></param>
        /// <param name="part"></param>
        /// <param name="hp"></param>
        void __CreateSoldier(Vector3 pos, Quaternion rota, Transform part, int hp, List<GameObject> propList = null, bool isCopy = false)
        {
            Soldier soldier;
            // Reuses the idle soldier at index 0 before loading a new model.
            if (m_noUseSoldierList.Count > 0)
            {
                soldier = m_noUseSoldierList[0];
                m_noUseSoldierList.RemoveAt(0);
                soldier.CountProperty(pos, rota, hp, propList, isCopy);
            }
            else
            {
                soldier = new Soldier();
                soldier.CreateSoldier(pos, rota, part, hp, propList, isCopy);
            }
            // A model is removed from the dictionary when recycled or cleared, so it is normally
            // added again here. The check keeps Add from throwing on a key already present.
            if (!m_ownSoldierDic.ContainsKey(soldier.m_objModel))
            {
                m_ownSoldierDic.Add(soldier.m_objModel, soldier);
            }
        }

        /// <summary>
        /// Does nothing for a soldier not in play or one that already holds this prop. Otherwise
        /// the prop is recorded on the original before any copy is made, so copies built from
        /// soli.m_propList inherit it and cannot be copied by it either.
        /// </summary>
        void __CopySoldier(GameObject soldierObj, GameObject prop, int count)
        {
            Soldier soli;
            if (m_ownSoldierDic.TryGetValue(soldierObj, out soli))
            {
                for (int i = 0; i < soli.m_propList.Count; i++)
                {

                    if (soli.m_propList[i] == prop)
                    {
                        return;
                    }
                }
                soli.AddPropList(prop);
                ///Count为倍数

                switch (count)
                {
                    // Copies take the original's current hp, rotation and parent. count 1 to 3
                    // uses fixed offsets 2 units right, back and diagonally. count 4 to 6 uses
                    // points from ToolsManager.GetCirclePoint with 10 around the soldier. Any
                    // other count records the prop but makes no copy.
                    case 1:
                        {
                            __CreateSoldier(soldierObj.transform.position + Vector3.right * 2, soldierObj.transform.rotation, soldierObj.transform.parent, soli.m_Hp, soli.m_propList, true);
                            break;
                        }
                    case 2:
                        {
                            __CreateSoldier(soldierObj.transform.position + Vector3.right * 2, soldierObj.transform.rotation, soldierObj.transform.parent, soli.m_Hp, soli.m_propList, true);
                            __CreateSoldier(soldierObj.transform.position + Vector3.back * 2, soldierObj.transform.rotation, soldierObj.transform.parent, soli.m_Hp, soli.m_propList, true);
                            break;
                        }
                    case 3:
                        {
                            __CreateSoldier(soldierObj.transform.position + Vector3.right * 2, soldierObj.transform.rotation, soldierObj.transform.parent, soli.m_Hp, soli.m_propList, true);
                            __CreateSoldier(soldierObj.transform.position + Vector3.back * 2, soldierObj.transform.rotation, soldierObj.transform.parent, soli.m_Hp, soli.m_propList, true);
                            __CreateSoldier(soldierObj.transform.position + new Vector3(2, 0, -2), soldierObj.transform.rotation, soldierObj.transform.parent, soli.m_Hp, soli.m_propList, true);
                            break;
                        }
                    case 4:
                        {
                            __CreateSoldier(ToolsManager.Instance.GetCirclePoint(soldierObj.transform.position, 10), soldierObj.transform.rotation, soldierObj.transform.parent, soli.m_Hp, soli.m_propList, true);
                            __CreateSoldier(ToolsManager.Instance.GetCirclePoint(soldierObj.transform.position, 10), soldierObj.transform.rotation, soldierObj.transform.parent, soli.m_Hp, soli.m_propList, true);
                            __CreateSoldier(ToolsManager.Instance.GetCirclePoint(soldierObj.transform.position, 10), soldierObj.transform.rotation, soldierObj.transform.parent, soli.m_Hp, soli.m_propList, true);
                            __CreateSoldier(ToolsManager.Instance.GetCirclePoint(soldierObj.transform.position, 10), soldierObj.transform.rotation, soldierObj.transform.parent, soli.m_Hp, soli.m_propList, true);
                            break;
                        }
                    case 5:
                        {
                            __CreateSoldier(ToolsManager.Instance.GetCirclePoint(soldierObj.transform.position, 10), soldierObj.transform.rotation, soldierObj.transform.parent, soli.m_Hp, soli.m_propList, true);
                            __CreateSoldier(ToolsManager.Instance.GetCirclePoint(soldierObj.transform.position, 10), soldierObj.transform.rotation, soldierObj.transform.parent, soli.m_Hp, soli.m_propList, true);
                            __CreateSoldier(ToolsManager.Instance.GetCirclePoint(soldierObj.transform.position, 10), soldierObj.transform.rotation, soldierObj.transform.parent, soli.m_Hp, soli.m_propList, true);
                            __CreateSoldier(ToolsManager.Instance.GetCirclePoint(soldierObj.transform.position, 10), soldierObj.transform.rotation, soldierObj.transform.parent, soli.m_Hp, soli.m_propList, true);
                            __CreateSoldier(ToolsManager.Instance.GetCirclePoint(soldierObj.transform.position, 10), soldierObj.transform.rotation, soldierObj.transform.parent, soli.m_Hp, soli.m_propList, true);
                            break;
                        }
                    case 6:
                        {
                            __CreateSoldier(ToolsManager.Instance.GetCirclePoint(soldierObj.transform.position, 10), soldierObj.transform.rotation, soldierObj.transform.parent, soli.m_Hp, soli.m_propList, true);
                            __CreateSoldier(ToolsManager.Instance.GetCirclePoint(soldierObj.transform.position, 10), soldierObj.transform.rotation, soldierObj.transform.parent, soli.m_Hp, soli.m_propList, true);
                            __CreateSoldier(ToolsManager.Instance.GetCirclePoint(soldierObj.transform.position, 10), soldierObj.transform.rotation, soldierObj.transform.parent, soli.m_Hp, soli.m_propList, true);
                            __CreateSoldier(ToolsManager.Instance.GetCirclePoint(soldierObj.transform.position, 10), soldierObj.transform.rotation, soldierObj.transform.parent, soli.m_Hp, soli.m_propList, true);
                            __CreateSoldier(ToolsManager.Instance.GetCirclePoint(soldierObj.transform.position, 10), soldierObj.transform.rotation, soldierObj.transform.parent, soli.m_Hp, soli.m_propList, true);
                            __CreateSoldier(ToolsManager.Instance.GetCirclePoint(soldierObj.transform.position, 10), soldierObj.transform.rotation, soldierObj.transform.parent, soli.m_Hp, soli.m_propList, true);
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// 士兵设置目标
        /// </summary>
        /// <param name="soldierObj"></param>
        /// <param name="tar"></param>
        void __SoldierSetTarget(GameObject soldierObj, Transform tar)
        {
            Soldier soli;
            // Only a soldier in play is updated, and an unknown GameObject is ignored.
            if (m_ownSoldierDic.TryGetValue(soldierObj, out soli))
            {
                soli.SetTarget(tar);
            }
        }
        /// <summary>
        /// 士兵受伤
        /// </summary>
        /// <param name="soldierObj"></param>
        /// <param name="attackValue"></param>
        void __SoldierBeAttack(GameObject soldierObj, int attackValue)
        {
            Soldier soli;
            // A soldier already dying ignores further damage, so its death path runs only once.
            if (m_ownSoldierDic.TryGetValue(soldierObj, out soli) && !soli.isDie)
            {
                soli.ReduceHp(attackValue);
            }
        }
        /// <summary>
        /// 获取士兵血量
        /// </summary>
        /// <param name="soldierObj"></param>
        /// <returns></returns>
        int __GetSoldierHP(GameObject soldierObj)
        {
            Soldier soli;
            if (m_ownSoldierDic.TryGetValue(soldierObj, out soli))
            {
                return soli.m_Hp;
            }
            // 0 is returned for a GameObject not in play, including a soldier already recycled.
            return 0;
        }

        /// <summary>
        /// 士兵PK敌人
        /// </summary>
        /// <param name="soldierObj"></param>
        /// <param name="enemyObj"></param>
        void __SoldierPKEnemy(GameObject soldierObj, GameObject enemyObj)
        {
            Soldier soli;
            Enemy enemy;
            // Both sides must be in play and alive. Each loses exactly 1 hp per call, so a soldier
            // with hp 3 can trade with three 1-hp enemies in turn, shrinking each time.
            if (m_ownSoldierDic.TryGetValue(soldierObj, out soli) && MainManager.Instance.EH.m_enemyDic.TryGetValue(enemyObj, out enemy) && !soli.isDie && !enemy.isDie)
            {
                soli.ReduceHp(1);
                enemy.ReduceHp(1);
            }
        }


        /// <summary>
        /// 士兵进敌人的老窝
        /// </summary>
        /// <param name="soldierObj"></param>
        /// <param name="barracks"></param>
        void __SoldierIntoBarracks(GameObject soliderObj, GameObject barracks)
        {
            Soldier soli;
            if (m_ownSoldierDic.TryGetValue(soliderObj, out soli))
            {
                if (!soli.isDie)
                {
                    // The barracks receive the soldier's full current hp before the soldier is
                    // hit. After ReduceHp(100), m_Hp would be 0 or below.
                    barracks.GetComponent<EnemyBarracks>().BeAttack(soli.m_Hp);
                    // Damage of 100 kills any soldier with 100 hp or fewer.
                    soli.ReduceHp(100);
                }
            }
        }

        /// <summary>
        /// 锤死士兵
        /// </summary>
        /// <param name="soldierObj"></param>
        void __SoldierDie(GameObject soliderObj)
        {
            Soldier soli;
            if (m_ownSoldierDic.TryGetValue(soliderObj, out soli))
            {
                if (!soli.isDie)
                {
                    // Kills the soldier outright through the normal death path, including the
                    // effect, sound and delayed recycle.
                    soli.ReduceHp(100);
                }
            }
        }

        void __Updata()
        {
            if (MainManager.Instance.State == GameState.Runtime)
            {
                // Soldier.Updata does not change m_ownSoldierDic, so iterating while it runs is
                // allowed.
                foreach (Soldier item in m_ownSoldierDic.Values)
                {
                    item.Updata();
                }
            }
        }

        void __RecycleSoldierToPool(GameObject obj, Soldier solider)
        {
            // Called through MainManager from Soldier.DisableObj. It moves the soldier from active
            // to idle.
            m_ownSoldierDic.Remove(obj);
            m_noUseSoldierList.Add(solider);
        }

        void __RemoveAtAll()
        {
            // Soldier.RemoveAtAll only cancels the soldier's pending recycle and hides it. Each
            // soldier then goes to the idle list, and the dictionary is cleared after the loop.
            foreach (Soldier item in m_ownSoldierDic.Values)
            {
                item.RemoveAtAll();
                m_noUseSoldierList.Add(item);
            }
            m_ownSoldierDic.Clear();
        }
    }
}
