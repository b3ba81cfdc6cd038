/*
 * Lazily created singleton that wires a MainMono component into five gameplay handles and acts as
 * their front door: most public methods pass straight through to the level, soldier, enemy,
 * mouse-position or game-data handle, or to the component. It also runs a callback hub with six
 * channels: per-frame update, late update, fixed update, a one-second tick, a fixed-time tick and
 * a bool switch. Each channel pairs a private event with a dictionary that maps the caller's
 * delegate to the wrapper added to that event. SetComponent must come before Init, since Init
 * passes Com to every handle. Init must also run before any registration, because the dictionaries
 * are null until then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening; // 导入DOTween
namespace RENTAREL
{
        public class MainManager
        {
            private static MainManager instance;

            #region Handle
            /// <summary>
            /// Not exposed; other code reaches it only through ChangeGunLv and InitGun.
            /// </summary>
            private MousePosHandle Mph;
            public LevelHandle LH;
            public SoldierHandle SH;
            public EnemyHandle EH;
            public GameDataHandle GDH;
            #endregion
            /// <summary>
            /// Read and written through State; WinHandle and FailHandle use GameState.Stop here as
            /// a once-only guard.
            /// </summary>
            private GameState state;

            //地图是否Play
            public GameState MapState;
            /// <summary>
            /// Set by SetComponent and handed to each handle in Init, so it must be assigned first;
            /// several pass-through methods also call it directly.
            /// </summary>
            public MainMono Com;

            /// <summary>
            /// Each dictionary maps the caller's delegate to the wrapper delegate added to the
            /// matching event, so unregistering removes that exact wrapper and a second
            /// registration of the same delegate is ignored.
            /// </summary>
            private Dictionary<System.Action, UpdateEvent> m_dicUpdate;
            private Dictionary<System.Action, FixedUpdateEvent> m_dicFixedUpdate;
            private Dictionary<System.Action, LastUpdateEvent> m_dicLastUpdate;
            private Dictionary<System.Action<bool>, EFSwitchEvent> m_dicEFSwitchEvent;
            private Dictionary<System.Action, OneSecondEvent> m_dicOneSecondEvent;
            private Dictionary<System.Action, FixedTimeEvent> m_dicFixedTimeEvent;
            /// <summary>
            /// Private so that only Instance can create the object.
            /// </summary>
            private MainManager()
            {
            }

            public static MainManager Instance
            {
                get
                {
                    // Created on the first read; every later read returns the same object.
                    if (instance == null)
                    {
                        instance = new MainManager();
                    }

                    return instance;
                }
            }

            public void Init()
            {
                // The dictionaries are created before any handle, so a handle's Init can already
                // register callbacks.
                m_dicUpdate = new Dictionary<Action, UpdateEvent>();
                m_dicLastUpdate = new Dictionary<Action, LastUpdateEvent>();
                m_dicFixedUpdate = new Dictionary<Action, FixedUpdateEvent>();
                m_dicEFSwitchEvent = new Dictionary<Action<bool>, EFSwitchEvent>();
                m_dicOneSecondEvent = new Dictionary<Action, OneSecondEvent>();
                m_dicFixedTimeEvent = new Dictionary<Action, FixedTimeEvent>();

                // Each handle gets the component before its own Init runs, in the order game data,
                // mouse position, level, soldier, enemy.
                GDH = new GameDataHandle();
                GDH.SetCom(Com);
                GDH.Init();
                Mph = new MousePosHandle();
                Mph.SetCom(Com);
                Mph.Init();
                LH = new LevelHandle();
                LH.SetCom(Com);
                LH.Init();
                SH = new SoldierHandle();
                SH.SetCom(Com);
                SH.Init();
                EH = new EnemyHandle();
                EH.SetCom(Com);
                EH.Init();
            }

            /// <summary>
            /// Clears every handle first, then asks Unity to unload assets that are no longer
            /// referenced and forces a garbage collection, so assets released by the clears can be
            /// freed.
            /// </summary>
            private void __RemoveAtAll()
            {
                Mph.RemoveAtAll();
                LH.RemoveAtAll();
                GDH.RemoveAtAll();
                SH.RemoveAtAll();
                EH.RemoveAtAll();
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            }
            public GameState State
            {
                get { return state; }
                set
                {
                    state = value;
                }
            }


            #region PlayerUi

            #region Update刷新

            //lateupdate 在最后
            private event LastUpdateEvent m_LastUpdateEvent;

            /// <summary>
            /// Private events hold the wrapper delegates; each is null while it has no subscribers,
            /// which is why every Invoke method tests for null before calling.
            /// </summary>
            private event UpdateEvent m_UpdateEvent;

            private event FixedUpdateEvent m_FixedUpdateEvent;
            private event EFSwitchEvent m_EFSwitchEvent;
            private event OneSecondEvent m_OneSecondEvent;
            private event FixedTimeEvent m_FixedTimeEvent;
        
            /// <summary>
            /// Duplicate registrations and calls made before Init are ignored without a log; see
            /// __RegisterUpdate.
            /// </summary>
            public void RegisterUpdate(System.Action callback)
            {
                __RegisterUpdate(callback);
            }

            public void UnregisterUpdate(System.Action callback)
            {
                __UnregisterUpdate(callback);
            }

            public void RegisterLastUpdate(System.Action callback)
            {
                __RegisterLastUpdate(callback);
            }

            public void UnregisterLastUpdate(System.Action callback)
            {
                __UnregisterLastUpdate(callback);
            }

            /// <summary>
            /// Called from MainMono.LateUpdate, so these callbacks run after all Update callbacks
            /// of the same frame.
            /// </summary>
            public void InvokeLastUpdate()
            {
                if (m_LastUpdateEvent != null)
                {
                    m_LastUpdateEvent();
                }
            }

            /// <summary>
            /// Called once per frame from MainMono.Update, before that method checks the restart
            /// key.
            /// </summary>
            public void InvokeUpdate()
            {
                if (m_UpdateEvent != null)
                {
                    m_UpdateEvent();
                }
            }

        
            public void RegisterFixedUpdate(Action callback)
            {
                __RegisterFixedUpdate(callback);
            }

            public void UnregisterFixedUpdate(Action callback)
            {
                __UnregisterFixedUpdate(callback);
            }

            /// <summary>
            /// Called from MainMono.FixedUpdate at the physics step rate, which can be zero, one or
            /// several times in a rendered frame.
            /// </summary>
            public void InvokeFixedUpdate()
            {
                if (m_FixedUpdateEvent != null)
                {
                    m_FixedUpdateEvent();
                }
            }

            public void RegisterOneSecond(Action callback)
            {
                __RegisterOneSecond(callback);
            }

            public void UnregisterOneSecond(Action callback)
            {
                __UnregisterOneSecond(callback);
            }

            /// <summary>
            /// Driven by MainMono's OnOneSecond coroutine, about once per second of scaled time.
            /// </summary>
            public void InvokeOneSecond()
            {
                if (m_OneSecondEvent != null)
                {
                    m_OneSecondEvent();
                }
            }

            public void RegisterFixedTime(Action callback)
            {
                __RegisterFixedTime(callback);
            }

            public void UnregisterFixedTime(Action callback)
            {
                __UnregisterFixedTime(callback);
            }

            /// <summary>
            /// Driven by MainMono's OnFixedTimeSecond coroutine, which waits 0.05 seconds between
            /// calls, roughly twenty a second.
            /// </summary>
            public void InvokeFixedTime()
            {
                if (m_FixedTimeEvent != null)
                {
                    m_FixedTimeEvent();
                }
            }

            public void RegisterEFSwitch(Action<bool> callback)
            {
                __RegisterEFSwitch(callback);
            }

            public void UnregisterEFSwitch(Action<bool> callback)
            {
                __UnregisterEFSwitch(callback);
            }

            /// <summary>
            /// Passes bo unchanged to every registered switch callback.
            /// </summary>
            public void InvokeEFSwitch(bool bo)
            {
                if (m_EFSwitchEvent != null)
                {
                    m_EFSwitchEvent(bo);
                }
            }


            /// <summary>
            /// Private delegate types used only to wrap the callers' Action delegates so that each
            /// channel's event has its own type.
            /// </summary>
            private delegate void LastUpdateEvent();

            private delegate void UpdateEvent();

            private delegate void FixedUpdateEvent();
            private delegate void EFSwitchEvent(bool bo);
            private delegate void OneSecondEvent();
            private delegate void FixedTimeEvent();
            #endregion

            /// <summary>
            /// Must be called before Init; MainMono.Start calls it with itself.
            /// </summary>
            public void SetComponent(MainMono com)
            {
                this.Com = com;
            }
            public void RemoveAtAll()
            {
                __RemoveAtAll();
            }
            /// <summary>
            /// Drops the current enemies, frees unused assets and re-enters the level through
            /// LH.EnterGame; see __Resurgence.
            /// </summary>
            public void Resurgence() //复活
            {
                __Resurgence();
            }
            #region  数据
         
            /// <summary>
            /// Starts a coroutine on the component that loads Win.jpg from persistent data into
            /// raw, and returns before the texture is set.
            /// </summary>
            public void GetWinPictrue(RawImage raw) {
                Com.ReadWinPictrue(raw);
            }
            public void EnterGame() {
                LH.EnterGame();
            }
            public void EnterNext() {
                LH.EnterNext();
            }
            public void ExitGame() { 
                LH.ExitGame();
            }
            public void RestartGame() { 
                LH.RestartGame();
            }
            public int GetSocre() { 
                return LH.GetSocre();
            }

            /// <summary>
            /// Returns at once; the component later downloads the image at url, puts it on the
            /// button and shows the button.
            /// </summary>
            public void CheckSDKButtonCoroutine(Button button, string url)
            {
                Com.CheckSDKButton(button, url);
            }
            #region 存储数据
        
            /// <summary>
            /// Each path getter below returns null on any platform other than Android, iOS and the
            /// Windows editor or player.
            /// </summary>
            public string GetWritePersistentABPath()
            {
                return __GetWritePersistentABPath();
            }

            public string GetReadPersistentABPath()
            {
                return __GetReadPersistentABPath();
            }

            public string GetABReadPersistentPath()
            {
                return __GetABReadPersistentPath();
            }

            public string GetReadStreamingABPath()
            {
                return __GetReadStreamingABPath();
            }



            /// <summary>
            /// Valid only after Init, since GDH is created there.
            /// </summary>
            public GameData GetGameData()
            {
                return GDH.m_GameData;
            }

            public void SaveGameData()
            {
                GDH.SaveJson_GameData();
            }
        
            #endregion
        
            #endregion
            #region 玩法
        

            #region 关卡
            public void AddScore(int score)
            {
                LH.AddScore(score);
            }
        
            #endregion
            #region 枪
            public void ChangeGunLv(int lv)
            {
                Mph.ChangeGunLv(lv);
            }
        


            #endregion
            #region SoldierHandle


            /// <summary>
            /// propList is optional and defaults to null; every argument goes to SH unchanged.
            /// </summary>
            public void CreateSoldier(Vector3 pos,Quaternion rota,Transform part, int hp,List<GameObject> propList = null)
            {
                SH.CreateSoldier(pos,rota, part, hp,propList);
            }
            public void CopySoldier(GameObject soldierObj, GameObject prop, int count) {
                SH.CopySoldier(soldierObj,prop,count);
            
            }
            public void RecycleSoldierToPool(GameObject obj,Soldier soldier)
            {
                SH.RecycleSoldierToPool(obj, soldier);

            }
            #endregion


            #region EnemyHandle

            public void CreateEnemy(Vector3 pos, Quaternion rota, Transform part, int hp)
            {
                EH.CreateEnemy(pos, rota, part, hp);
            }

            /// <summary>
            /// Handled by the soldier handle, not the enemy handle.
            /// </summary>
            public void SoldierPKEnemy(GameObject soldierObj, GameObject enemyObj)
            {
                SH.SoldierPKEnemy(soldierObj,enemyObj);
            }

            public void SoldierSetTarget(GameObject soldierObj, Transform tar)
            {
                SH.SoldierSetTarget(soldierObj, tar);
            }

            public void SoldierIntoBarracks(GameObject soldierObj, GameObject barracks)
            {
                SH.SoldierIntoBarracks(soldierObj, barracks);
            }

            public int GetSoldierHP(GameObject soldierObj)
            {
                return SH.GetSoldierHP(soldierObj);
            }
        
            public void SoldierBeAttack(GameObject soliderObj, int attackValue)
            {
                SH.SoldierBeAttack(soliderObj, attackValue);
            }

            public void SoldierDie(GameObject soliderObj)
            {
                SH.SoldierDie(soliderObj);
            }

            public void RecycleEnemyToPool(GameObject enemyObj, Enemy enemy)
            {
                EH.RecycleEnemyToPool(enemyObj, enemy);
            }

            public void BingFeng()
            {
                EH.BingFeng();
            }
            #endregion

            #endregion

       


            /// <summary>
            /// Loads the level resource by name; see __CreateMap.
            /// </summary>
            public void CreateMap(int level)
            {
                __CreateMap(level);
            }
            /// <summary>
            /// Takes effect only once until State is moved away from GameState.Stop; see
            /// __WinHandle.
            /// </summary>
            public void WinHandle()
            {
                __WinHandle();
            }
            public void FailHandle()
            {
                __FailHandle();
            }
            public void ResetAtAll()
            {
                __ResetAtAll();
            }

            /// <summary>
            /// Forwards to LH; this is separate from FailHandle, which only changes State, logs and
            /// writes a PlayerPrefs value.
            /// </summary>
            public void GameFail() {
                LH.GameFail();
            }
            public void GamePass()
            {
                LH.GamePass();
            }
            public void DestroyAllObj()
            {
                LH.DestroyAllObj();
            }
            public void JiShi()
            {
                LH.JiShi();
            }
            public void InitGun()
            {
                Mph.InitGun();
            }
            /// <summary>
            /// Reads LH's field directly rather than calling a method.
            /// </summary>
            public bool IsCoinLv()
            {
                return LH.isCoinLv;
            }
            #region 注册事件

            /// <summary>
            /// Unlike the other register methods, this one logs when the dictionary is null or the
            /// delegate is already registered.
            /// </summary>
            private void __RegisterLastUpdate(Action callback)
            {
                if (m_dicLastUpdate != null && !m_dicLastUpdate.ContainsKey(callback))
                {
                    // The wrapper is stored because the event holds LastUpdateEvent instances, so
                    // removing the caller's Action itself from the event would match nothing.
                    LastUpdateEvent fun = new LastUpdateEvent(callback);
                    m_dicLastUpdate.Add(callback, fun);
                    m_LastUpdateEvent += fun;
                }
                else
                {
                    Debug.Log("MainManager __RegisterLastUpdate m_dicUpdate is null or has Key");
                }
            }

            /// <summary>
            /// Callbacks that were never registered are ignored.
            /// </summary>
            private void __UnregisterLastUpdate(Action callback)
            {
                if (m_dicLastUpdate != null && m_dicLastUpdate.ContainsKey(callback))
                {
                    LastUpdateEvent fun = m_dicLastUpdate[callback];
                    m_LastUpdateEvent -= fun;
                    m_dicLastUpdate.Remove(callback);
                }
            }



            /// <summary>
            /// Example: registering Action A twice adds one entry and one wrapper, so A runs once
            /// per frame. Before Init the dictionary is null, so nothing is registered and nothing
            /// is logged.
            /// </summary>
            private void __RegisterUpdate(Action callback)
            {
                if (m_dicUpdate != null && !m_dicUpdate.ContainsKey(callback))
                {
                    UpdateEvent fun = new UpdateEvent(callback);
                    m_dicUpdate.Add(callback, fun);
                    m_UpdateEvent += fun;
                }
            }

            /// <summary>
            /// The wrapper is removed from the event before the dictionary entry is dropped,
            /// because that entry is the only reference to it.
            /// </summary>
            private void __UnregisterUpdate(Action callback)
            {
                if (m_dicUpdate != null && m_dicUpdate.ContainsKey(callback))
                {
                    UpdateEvent fun = m_dicUpdate[callback];
                    m_UpdateEvent -= fun;
                    m_dicUpdate.Remove(callback);
                }
            }

            /// <summary>
            /// Same pattern as __RegisterUpdate, for the fixed update channel.
            /// </summary>
            private void __RegisterFixedUpdate(Action callback)
            {
                if (m_dicFixedUpdate != null && !m_dicFixedUpdate.ContainsKey(callback))
                {
                    FixedUpdateEvent fun = new FixedUpdateEvent(callback);
                    m_dicFixedUpdate.Add(callback, fun);
                    m_FixedUpdateEvent += fun;
                }
            }

            private void __UnregisterFixedUpdate(Action callback)
            {
                if (m_dicFixedUpdate != null && m_dicFixedUpdate.ContainsKey(callback))
                {
                    FixedUpdateEvent fun = m_dicFixedUpdate[callback];
                    m_FixedUpdateEvent -= fun;
                    m_dicFixedUpdate.Remove(callback);
                }
            }

            /// <summary>
            /// Same pattern as __RegisterUpdate, for the one-second channel.
            /// </summary>
            private void __RegisterOneSecond(Action callback)
            {
                if (m_dicOneSecondEvent != null && !m_dicOneSecondEvent.ContainsKey(callback))
                {
                    OneSecondEvent fun = new OneSecondEvent(callback);
                    m_dicOneSecondEvent.Add(callback, fun);
                    m_OneSecondEvent += fun;
                }
            }

            private void __UnregisterOneSecond(Action callback)
            {
                if (m_dicOneSecondEvent != null && m_dicOneSecondEvent.ContainsKey(callback))
                {
                    OneSecondEvent fun = m_dicOneSecondEvent[callback];
                    m_OneSecondEvent -= fun;
                    m_dicOneSecondEvent.Remove(callback);
                }
            }

            /// <summary>
            /// Same pattern as __RegisterUpdate, for the fixed-time channel.
            /// </summary>
            private void __RegisterFixedTime(Action callback)
            {
                if (m_dicFixedTimeEvent != null && !m_dicFixedTimeEvent.ContainsKey(callback))
                {
                    FixedTimeEvent fun = new FixedTimeEvent(callback);
                    m_dicFixedTimeEvent.Add(callback, fun);
                    m_FixedTimeEvent += fun;
                }
            }

            private void __UnregisterFixedTime(Action callback)
            {
                if (m_dicFixedTimeEvent != null && m_dicFixedTimeEvent.ContainsKey(callback))
                {
                    FixedTimeEvent fun = m_dicFixedTimeEvent[callback];
                    m_FixedTimeEvent -= fun;
                    m_dicFixedTimeEvent.Remove(callback);
                }
            }

            /// <summary>
            /// Same pattern as __RegisterUpdate, but with Action&lt;bool&gt; keys and wrappers that
            /// take the switch value.
            /// </summary>
            private void __RegisterEFSwitch(Action<bool> callback)
            {
                if (m_dicEFSwitchEvent != null && !m_dicEFSwitchEvent.ContainsKey(callback))
                {
                    EFSwitchEvent fun = new EFSwitchEvent(callback);
                    m_dicEFSwitchEvent.Add(callback, fun);
                    m_EFSwitchEvent += fun;
                }
            }

            private void __UnregisterEFSwitch(Action<bool> callback)
            {
                if (m_dicEFSwitchEvent != null && m_dicEFSwitchEvent.ContainsKey(callback))
                {
                    EFSwitchEvent fun = m_dicEFSwitchEvent[callback];
                    m_EFSwitchEvent -= fun;
                    m_dicEFSwitchEvent.Remove(callback);
                }
            }
            #endregion

            /// <summary>
            /// Removes ToolsManager delays before the level and UI resets, then stops all audio,
            /// and only afterwards unloads unused assets and forces a collection.
            /// </summary>
            private void __ResetAtAll()
            {
                ToolsManager.Instance.RemoveAllDelay();
                LH.Reset();
                UIManager.Instance.ResetAtAll();
                ToolsManager.Instance.StopAudtioAtAll();
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            }
            /// <summary>
            /// Clears only the enemy handle; soldier, level and game data handles are not touched
            /// here before EnterGame runs again.
            /// </summary>
            private void __Resurgence() //复活
            {
                EH.RemoveAtAll();
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
                LH.EnterGame();

            }
            /// <summary>
            /// Example: level 3 loads the resource path "LV/Lv_3"; ToolsManager does the loading.
            /// </summary>
            private void __CreateMap(int level)
            {
                ToolsManager.Instance.ResourcesLoad("LV/Lv_" + level);
            }
            /// <summary>
            /// The Stop check makes repeated calls harmless: the first call stops the game and
            /// logs, and later calls return until State is set to another value.
            /// </summary>
            private void __WinHandle()
            {
                if (State == GameState.Stop)
                {
                    return;
                }
                State = GameState.Stop;
                LogMag.Log("胜利");
            }

            /// <summary>
            /// Same once-only guard as __WinHandle; in addition it stores 10 under the PlayerPrefs
            /// key GetSoulTimeByVedio.
            /// </summary>
            private void __FailHandle()
            {
                if (State == GameState.Stop)
                {
                    return;
                }
                State = GameState.Stop;
                LogMag.Log("失败了*****************************");
                PlayerPrefs.SetInt("GetSoulTimeByVedio", 10);
            }
        /// <summary>
        /// Returns the same directories as __GetWritePersistentABPath: plain paths with no URL
        /// scheme, or null on other platforms.
        /// </summary>
        public string __GetABReadPersistentPath()//★
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return Application.persistentDataPath + "/Android/";
                case RuntimePlatform.IPhonePlayer:
                    return Application.persistentDataPath + "/IOS/";
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.WindowsPlayer:
                    return Application.persistentDataPath + "/Windows/"; //Application.persistentDataPath 本地路径
            }
            return null;
        }

        public string __GetWritePersistentABPath()//★
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return Application.persistentDataPath + "/Android/";
                case RuntimePlatform.IPhonePlayer:
                    return Application.persistentDataPath + "/IOS/";
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.WindowsPlayer:
                    return Application.persistentDataPath + "/Windows/"; //Application.persistentDataPath 本地路径
            }
            return null;
        }

        /// <summary>
        /// Adds a file URL scheme on Android (three slashes) and iOS (two) so the result can go to
        /// URL-based loaders such as WWW; Windows gets the plain path.
        /// </summary>
        public string __GetReadPersistentABPath()//★
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return "file:///" + Application.persistentDataPath + "/Android/";
                case RuntimePlatform.IPhonePlayer:
                    return "file://" + Application.persistentDataPath + "/IOS/";
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.WindowsPlayer:
                    return Application.persistentDataPath + "/Windows/";
            }
            return null;
        }
        public string __GetReadStreamingABPath()//★
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return Application.streamingAssetsPath + "/Android/";
                case RuntimePlatform.IPhonePlayer:
                    return "file://" + Application.streamingAssetsPath + "/IOS/";
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.WindowsPlayer:
                    return Application.streamingAssetsPath + "/Windows/";
            }
            return null;
        }

        #endregion
    }

}
