/*
 * Lazily created singleton that passes gold, best score and two integer parameters through to a
 * GoldHandle, and hosts three listener channels: money changes carry a string, the two parameter
 * channels carry an int. Init must run before anything else, since it creates the GoldHandle and
 * the listener dictionaries. Before that, the value accessors hit a null GoldHandle and
 * registrations are refused. Each channel keeps a dictionary from the caller's Action to the
 * wrapper delegate added to its event, which rejects registering the same Action twice and finds
 * the wrapper to remove on unregister. The Invoke methods compute nothing; the caller supplies the
 * value sent to listeners.
 */
using System.Collections.Generic;
using System;

namespace RENTAREL
{
    public class DataManager
    {
        public MainMono Com;
        private static DataManager instance;
        private DataManager() { }
        /// <summary>
        /// Created on first access, since the constructor is private; every caller shares this one
        /// instance.
        /// </summary>
        public static DataManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DataManager();
                }
                return instance;
            }
        }

        private static Dictionary<string, BasePanel> m_dicPanelList = new Dictionary<string, BasePanel>();

        //key的数量改变委托
        private delegate void MyMoneyChange(string str);
        //key的数量改变委托事件
        private event MyMoneyChange m_MyMoneyChangeEvent;
        //key数量改变字段
        private Dictionary<Action<string>, MyMoneyChange> m_dicMoneyChange;
        public int MoneyExp;



        //key的数量改变委托
        private delegate void MyParameter1Change(int str);
        //key的数量改变委托事件
        private event MyParameter1Change m_MyParameter1ChangeEvent;
        //key数量改变字段
        private Dictionary<Action<int>, MyParameter1Change> m_dicParameter1Change;
        public int Parameter1Exp;


        //key的数量改变委托
        private delegate void MyParameter2Change(int str);
        //key的数量改变委托事件
        private event MyParameter2Change m_MyParameter2ChangeEvent;
        //key数量改变字段
        private Dictionary<Action<int>, MyParameter2Change> m_dicParameter2Change;
        public int Parameter2Exp;

        /// <summary>
        /// Null until Init, so every gold and parameter accessor depends on Init having run.
        /// </summary>
        private GoldHandle GH;

        /// <summary>
        /// 初始化所有字段
        /// </summary>
        public void Init()
        {
            // Registrations made before this point were refused because the dictionaries were
            // null.
            m_dicMoneyChange = new Dictionary<Action<string>, MyMoneyChange>();
            m_dicParameter1Change = new Dictionary<Action<int>, MyParameter1Change>();
            m_dicParameter2Change = new Dictionary<Action<int>, MyParameter2Change>();

            GH = new GoldHandle();
            GH.Init();
        }
        public void RemoveAtAll()
        {

        }

        public void SetComponent(MainMono com)
        {
            Com = com;
        }
        public int GetGold()
        {
            return GH.GetGold();
        }
        public void SetGold(int i)
        {
            GH.SetGold(i);
        }
        public string GetStrGold()
        {
            return GH.GetStrGold();
        }
        public string CountStringGold(int money)
        {
            return GH.CountStringGold(money);
        }
        public int GetBest()
        {
            return GH.GetMyBest();
        }
        public void SetBest(int source)
        {
            GH.SetMyBest(source);
        }

        public bool IncomeExpensesMoney(int money)
        {
            return GH.IncomeExpensesMoney(money);
        }
        
        

        public void RegisterMoneyChange(Action<string> callback)
        {
            __RegisterMoneyChange(callback);
        }
        public void UnregisterMoneyChange(Action<string> callback)
        {
            __UnregisterMoneyChange(callback);
        }
        /// <summary>
        /// Sends the caller's string, for example text from GetStrGold, to every registered
        /// listener; with none registered it does nothing.
        /// </summary>
        public void InvokeMoneyChange(string str)
        {
            if (m_MyMoneyChangeEvent != null)
            {
                m_MyMoneyChangeEvent(str);
            }
        }


        public void RegisterParameter1Change(Action<int> callback)
        {
            __RegisterParameter1Change(callback);
        }
        public void UnregisterParameter1Change(Action<int> callback)
        {
            __UnregisterParameter1Change(callback);
        }
        /// <summary>
        /// The int passed in is forwarded unchanged to Parameter1 listeners; GetParameter1 is not
        /// consulted.
        /// </summary>
        public void InvokeParameter1Change(int str)
        {
            if (m_MyParameter1ChangeEvent != null)
            {
                m_MyParameter1ChangeEvent(str);
            }
        }

        public void RegisterParameter2Change(Action<int> callback)
        {
            __RegisterParameter2Change(callback);
        }
        public void UnregisterParameter2Change(Action<int> callback)
        {
            __UnregisterParameter2Change(callback);
        }
        public void InvokeParameter2Change(int str)
        {
            if (m_MyParameter2ChangeEvent != null)
            {
                m_MyParameter2ChangeEvent(str);
            }
        }

        public int GetParameter1()
        {
           return GH.GetParameter1();
        }
        public void SetParameter1(int  num)
        {
            GH.SetParameter1(num);
        }


        public bool IncomeExpensesParameter1(int money)
        {
            return GH.IncomeExpensesParameter1(money);
        }

        public int GetParameter2()
        {
            return GH.GetParameter2();
        }
        public void SetParameter2(int num)
        {
            GH.SetParameter2(num);
        }


        public bool IncomeExpensesParameter2(int money)
        {
            return GH.IncomeExpensesParameter2(money);
        }

        public void SaveMoneyData()
        {
            GH.SaveMoneyData();
        }




        private void __RegisterMoneyChange(Action<string> callback)
        {
            // A second registration of the same Action falls to the log branch, so each listener
            // fires at most once per invoke.
            if (m_dicMoneyChange != null && !m_dicMoneyChange.ContainsKey(callback))
            {
                // Wraps the Action in the channel's delegate type so it can be added to the event;
                // the wrapper is stored so unregister removes that same delegate.
                MyMoneyChange _MyChange = callback.Invoke;
                m_dicMoneyChange.Add(callback, _MyChange);
                m_MyMoneyChangeEvent += _MyChange;
            }
            else
            {
                // Reached both when Init has not run and when the Action is already registered.
                LogMag.Log("UIManager __RegisterMoneyChange m_dicMoneyChange is null or has Key");
            }
        }
        private void __UnregisterMoneyChange(Action<string> callback)
        {
            // Unregistering an Action that was never added only logs and leaves the event
            // untouched.
            if (m_dicMoneyChange != null && m_dicMoneyChange.ContainsKey(callback))
            {
                MyMoneyChange _MyChange = m_dicMoneyChange[callback];
                m_MyMoneyChangeEvent -= _MyChange;
                m_dicMoneyChange.Remove(callback);
            }
            else
            {
                LogMag.Log("UIManager __UnregisterMoneyChange m_dicMoneyChange is null or has Key");
            }
        }

        private void __RegisterParameter1Change(Action<int> callback)
        {
            // Unlike the other channels, a refused Parameter1 registration is not logged.
            if (m_dicParameter1Change != null && !m_dicParameter1Change.ContainsKey(callback))
            {
                MyParameter1Change _MyChange = callback.Invoke;
                m_dicParameter1Change.Add(callback, _MyChange);
                m_MyParameter1ChangeEvent += _MyChange;
            }
        }
        private void __UnregisterParameter1Change(Action<int> callback)
        {
            if (m_dicParameter1Change != null && m_dicParameter1Change.ContainsKey(callback))
            {
                MyParameter1Change _MyChange = m_dicParameter1Change[callback];
                m_MyParameter1ChangeEvent -= _MyChange;
                m_dicParameter1Change.Remove(callback);
            }
            else
            {
                LogMag.Log("UIManager __UnregisterKeyChange m_dicKeyChange is null or has Key");
            }
        }

        private void __RegisterParameter2Change(Action<int> callback)
        {
            // Same duplicate rule as the money channel: the Action is the dictionary key.
            if (m_dicParameter2Change != null && !m_dicParameter2Change.ContainsKey(callback))
            {
                MyParameter2Change _MyChange = callback.Invoke;
                m_dicParameter2Change.Add(callback, _MyChange);
                m_MyParameter2ChangeEvent += _MyChange;
            }
            else
            {
                LogMag.Log("UIManager __RegisterCrownChange m_dicCrownChange is null or has Key");
            }
        }
        private void __UnregisterParameter2Change(Action<int> callback)
        {
            if (m_dicParameter2Change != null && m_dicParameter2Change.ContainsKey(callback))
            {
                MyParameter2Change _MyChange = m_dicParameter2Change[callback];
                m_MyParameter2ChangeEvent -= _MyChange;
                m_dicParameter2Change.Remove(callback);
            }
            else
            {
                LogMag.Log("UIManager __UnregisterCrownChange m_dicCrownChange is null or has Key");
            }
        }


        



        private void __ShowPanelHandle<T>() where T : BasePanel, new()
        {

        }

    }
}
