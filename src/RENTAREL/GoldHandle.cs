/*
 * Keeps a money balance, a best value and two extra integer counters in memory, loads all four
 * from PlayerPrefs on Init, and writes each one back under its own key as it changes. Income and
 * spending go through the IncomeExpenses methods. These refuse any spend larger than the balance
 * and report every attempt, accepted or not, to DataManager's change events. Until Init runs every
 * value is 0. Money is also formatted for display with K and M suffixes.
 */
using UnityEngine;

namespace RENTAREL
{
    /// <summary>
    /// 属性相关处理
    /// </summary>
    public class GoldHandle
    {
        #region 内部属性
        /// <summary>
        /// 内存中金币存储
        /// </summary>
        private int m_myMoney;
        /// <summary>
        /// 历史最高
        /// </summary>
        private int m_myBest;

        /// <summary>
        /// 自带参数1
        /// </summary>
        private int m_myParameter1;


        /// <summary>
        /// 自带参数2
        /// </summary>
        private int m_myParameter2;

        #endregion

        #region 外部方法

        public int GetParameter1()
        {
            return __GetParameter1();
        }
        public void SetParameter1(int num)
        {
            __SetParameter1(num);
        }
        public bool IncomeExpensesParameter1(int InEx)
        {
            return __IncomeExpensesParameter1(InEx);
        }


        public int GetParameter2()
        {
            return __GetParameter2();
        }
        public void SetParameter2(int num)
        {
            __SetParameter2(num);
        }
        public bool IncomeExpensesParameter2(int InEx)
        {
            return __IncomeExpensesParameter2(InEx);
        }

        /// <summary>
        /// 获得最高得分
        /// </summary>
        /// <returns></returns>
        public int GetMyBest()
        {
            return m_myBest;
        }

        /// <summary>
        /// 设置最高得分
        /// </summary>
        /// <returns></returns>
        public void SetMyBest(int source)
        {
            __SetBest(source);
        }

        public int GetGold()
        {
            return __GetMoney();
        }

        public void SetGold(int i)
        {
            __SetGold(i);
        }

        public bool IncomeExpensesMoney(int InEx)
        {
            return __IncomeExpensesMoney(InEx);
        }

        public string GetStrGold()
        {
            return __GetStrGold();
        }


        /// <summary>
        /// 初始化数据
        /// </summary>
        public void Init()
        {
            __Init();
        }
        /// <summary>
        /// 金钱数额转换
        /// </summary>
        /// <param name="money"></param>
        /// <returns></returns>
        public string CountStringGold(int money)
        {
            return __CountStringGold(money);
        }

        public void SaveMoneyData()
        {
            __SaveMoneyData();
        }


        #endregion

        #region 底层实现


        /// <summary>
        /// 得到金币
        /// </summary>
        /// <returns></returns>
        private int __GetMoney()
        {
            return m_myMoney;
        }

        /// <summary>
        /// Overwrites the balance and then saves money and both extra counters, not just money. No
        /// change event is raised here.
        /// </summary>
        private void __SetGold(int i)
        {
            m_myMoney = i;
            __SaveMoneyData();
        }

        /// <summary>
        /// 得到自带参数1
        /// </summary>
        /// <returns></returns>
        private int __GetParameter1()
        {
            return m_myParameter1;
        }

        private void __SetParameter1(int Parameter1)
        {
            m_myParameter1 = Parameter1;

            // The change event fires before the value is saved to PlayerPrefs.
            DataManager.Instance.InvokeParameter1Change(Parameter1);
            __SaveMyParameter1();
        }

        /// <summary>
        /// Writes parameter 1 in memory only, with no change event and no PlayerPrefs save, unlike
        /// __SetParameter1.
        /// </summary>
        private void __SetKey(int key)
        {
            this.m_myParameter1 = key;
        }

        private void __SetParameter2(int Parameter2)
        {
            m_myParameter2 = Parameter2;

            DataManager.Instance.InvokeParameter2Change(Parameter2);
            __SaveMyParameter2();
        }

        /// <summary>
        /// 得到自带参数2
        /// </summary>
        /// <returns></returns>
        private int __GetParameter2()
        {
            return m_myParameter2;
        }

        private string __GetStrGold()
        {
            return __CountStringGold(m_myMoney);
        }

        /// <summary>
        /// Saves all three balances together; the best value is written only by __SetBest.
        /// </summary>
        private void __SaveMoneyData()
        {
            __SaveMyMoney();

            __SaveMyParameter1();


            __SaveMyParameter2();
        }

        /// <summary>
        /// A non-negative amount is always accepted. A negative amount is accepted only when the
        /// balance covers it: a balance of 30 accepts -30 and ends at 0, but rejects -50, stays at
        /// 30 and returns false.
        /// </summary>
        private bool __IncomeExpensesMoney(int InEx)
        {
            if (InEx >= 0)          //如果是进账
            {
                m_myMoney += InEx;

                // Only income is added to DataManager.MoneyExp; spending does not reduce it.
                DataManager.Instance.MoneyExp += InEx;
                // The event carries the formatted string from __GetStrGold, not the raw number.
                DataManager.Instance.InvokeMoneyChange(__GetStrGold());
                __SaveMyMoney();
            }
            else if (m_myMoney >= Mathf.Abs(InEx))               //如果是花钱
            {
                m_myMoney += InEx;

                DataManager.Instance.InvokeMoneyChange(__GetStrGold());
                __SaveMyMoney();
            }
            else
            {
                // A refused spend still fires the change event with the unchanged value, so
                // listeners get the current balance again.
                DataManager.Instance.InvokeMoneyChange(__GetStrGold());    //解决动画BUG
                return false;
            }

            return true;
        }


        /// <summary>
        /// Follows the same accept-and-refuse rule as money, but the event carries the raw integer
        /// and income is added to Parameter1Exp.
        /// </summary>
        private bool __IncomeExpensesParameter1(int InEx)
        {
            if (InEx >= 0)          //如果是进账
            {
                m_myParameter1 += InEx;

                DataManager.Instance.Parameter1Exp += InEx;
                DataManager.Instance.InvokeParameter1Change(m_myParameter1);
                __SaveMyParameter1();
            }
            else if (m_myParameter1 >= Mathf.Abs(InEx))               //如果是花钱
            {
                m_myParameter1 += InEx;

                DataManager.Instance.InvokeParameter1Change(m_myParameter1);
                __SaveMyParameter1();
            }
            else
            {
                DataManager.Instance.InvokeParameter1Change(m_myParameter1);    //解决动画BUG
                return false;
            }

            return true;
        }


        /// <summary>
        /// The same rule again for parameter 2, with income added to Parameter2Exp.
        /// </summary>
        private bool __IncomeExpensesParameter2(int InEx)
        {
            if (InEx >= 0)          //如果是进账
            {
                m_myParameter2 += InEx;

                DataManager.Instance.Parameter2Exp += InEx;
                DataManager.Instance.InvokeParameter2Change(m_myParameter2);
                __SaveMyParameter2();
            }
            else if (m_myParameter2 >= Mathf.Abs(InEx))               //如果是花钱
            {
                m_myParameter2 += InEx;

                DataManager.Instance.InvokeParameter2Change(m_myParameter2);
                __SaveMyParameter2();
            }
            else
            {
                DataManager.Instance.InvokeParameter2Change(m_myParameter2);    //解决动画BUG
                return false;
            }

            return true;
        }


        /// <summary>
        /// 初始化数据
        /// </summary>
        private void __Init()
        {
            //读取数据
            __ReadMyData();
        }
        /// <summary>
        /// 设置最高得分
        /// </summary>
        /// <param name="source"></param>
        private void __SetBest(int source)
        {
            // Stores the value as given, without comparing it to the previous best, and saves it
            // under MyBest at once.
            m_myBest = source;
            PlayerPrefs.SetInt("MyBest", m_myBest);
        }

        #region 数据存储相关
        /// <summary>
        /// 保存我的金钱
        /// </summary>
        private void __SaveMyMoney()
        {
            // The keys written here must match the ones read in __ReadMyData.
            PlayerPrefs.SetInt("MyMoney", m_myMoney);
        }



        /// <summary>
        /// 保存我的参数1
        /// </summary>
        private void __SaveMyParameter1()
        {
            PlayerPrefs.SetInt("MyParameter1", m_myParameter1);
        }


        /// <summary>
        /// 保存我的参数2
        /// </summary>
        private void __SaveMyParameter2()
        {
            PlayerPrefs.SetInt("MyParameter2", m_myParameter2);
        }

        #endregion
        /// <summary>
        /// 读取储存的数据
        /// </summary>
        private void __ReadMyData()
        {
            // PlayerPrefs.GetInt returns 0 for a key that was never saved, so a first run starts
            // with every value at 0.
            m_myMoney = PlayerPrefs.GetInt("MyMoney");

            m_myBest = PlayerPrefs.GetInt("MyBest");

            m_myParameter1 = PlayerPrefs.GetInt("MyParameter1");

            m_myParameter2 = PlayerPrefs.GetInt("MyParameter2");
        }

        /// <summary>
        /// 金钱数额转换
        /// </summary>
        /// <param name="money"></param>
        /// <returns></returns>
        public string __CountStringGold(int _money)
        {
            float money = _money;               //转换类型以计算

            string strGold = money.ToString();
            // Values up to 1000, and all negative values, keep their plain integer text: 1000
            // shows as 1000, and 1001 already becomes 1.0K.
            if (money > 1000 && money < 500000)                         //转换为K
            {
                // Truncates to tenths of a thousand: 1234 becomes 12 hundreds and then 1.2K, and
                // the top of this band, 499999, becomes 499.9K. ToString uses the current culture,
                // so the decimal mark may be a comma.
                strGold = ((int)(money / 100) * 0.1F).ToString("0.0") + "K";
            }
            else if (money >= 500000)
            {
                // Truncates to tenths of a million: 500000 shows as 0.5M and 1250000 as 1.2M.
                strGold = ((int)(money / 100000) * 0.1F).ToString("0.0") + "M";
            }

            return strGold;
        }

        #endregion
    }
}
