/*
 * Holds game-wide tuning values and level formulas: mutable static multipliers, straight-line
 * per-level formulas for coins, hit points, attack, experience and level-up cost, and a table that
 * turns the current stage from MainManager's game data into an enemy level. GetEnemyLvByLv is the
 * only member that reads outside state. Every other formula depends only on its argument, so
 * callers may use them in any order.
 */
using System.Collections.Generic;
using UnityEngine;
using RENTAREL;

namespace RENTAREL
{
    public static class CommonConstHandle
    {
        /// <summary>
        /// 可造成的伤害
        /// </summary>
        public static float own_HpXiShu = 3;
        /// <summary>
        /// 可受到伤害
        /// </summary>
        public static float own_AttackXiShu = 2;

        /// <summary>
        /// 被攻击伤害
        /// </summary>
        public static float boss_HpXiShu = 3;

        /// <summary>
        /// 攻击伤害
        /// </summary>
        public static float boss_AttackXiShu = 1.5f;

        /// <summary>
        /// 硬币
        /// </summary>
        public static float boss_CoinXiShu = 3;

        /// <summary>
        /// 经验
        /// </summary>
        public static float boss_ExpXiShu = 3;

        /// <summary>
        /// 怪物攻击的距离
        /// </summary>
        public static float attack_Distance = 3.5f;

        /// <summary>
        /// Adds 10 per level on a base of 10, so level 2 gives 30 and level 0 gives 10.
        /// </summary>
        public static int GetBoxCoin(int lv)
        {
            return 10 + lv * 10;
        }

        /// <summary>
        /// Grows by 50 per level from 50 at level 1, so level 3 gives 150.
        /// </summary>
        public static int GetPoolMaxCoin(int lv)
        {
            int num = 50 + (lv - 1) * 50;
            // Level 0 would give 0 from the formula, so it is raised to 10. Negative levels are
            // not caught: level -1 gives -50.
            if(lv == 0)
            {
                num = 10;
            }
            return num;
        }

        /// <summary>
        /// Starts at 30 at level 1 and adds 10 per level, so level 5 gives 70.
        /// </summary>
        public static int GetHP(int lv)
        {
            return 30 + (lv - 1) * 10;
        }

        /// <summary>
        /// Starts at 5 at level 1 and adds 1 per level, so level 10 gives 14.
        /// </summary>
        public static int GetAttackValue(int lv)
        {
            return 5 + (lv - 1) * 1;
        }

        public static int GetExp(int lv)
        {
            return 9 + lv * 1;
        }

        /// <summary>
        /// Level 1 gives 10 and each level adds 2, so level 5 gives 18.
        /// </summary>
        public static int GetCoin(int lv)
        {
            return 8 + lv * 2;
        }

        public static int GetUpNeedExp(int lv)
        {
            // The cost grows by 20 per level: level 1 needs 30 and level 4 needs 90.
            return 10 + lv * 20;
        }

        /// <summary>
        /// 敌人的储存类型
        /// </summary>
       public static List<List<int>> EnemyTypeByLv = new List<List<int>>(){
            new List<int>(){9,9,9,52},
            new List<int>(){2,4,2,1},
            new List<int>(){7,6,7,3},
            new List<int>(){12,9,13,8},
            new List<int>(){16,4,14,10},
            new List<int>(){18,17,30,55},
            new List<int>(){21,6,25,11},
            new List<int>(){26,19,31,47},
            new List<int>(){33,9,37,20},
            new List<int>(){39,23,45,22},
            new List<int>(){46,17,49,24},
            new List<int>(){51,29,53,27},
            new List<int>(){54,19,57,28},
            new List<int>(){52,7,47,32},
            new List<int>(){42,23,35,34},
            new List<int>(){17,1,51,36},
            new List<int>(){6,3,29,38},
            new List<int>(){19,8,39,40},
            new List<int>(){9,10,18,41},
            new List<int>(){23,15,3,43},
            new List<int>(){31,20,16,44},
            new List<int>(){29,22,26,48},
            new List<int>(){14,24,42,50},
            new List<int>(){3,27,33,5},
            new List<int>(){25,28,54,56},
            new List<int>(){57,32,52,58},
        };

        /// <summary>
        /// 根据关卡选择怪物等级范围
        /// </summary>
        public static int[,] EnemyLvByCurrentLv = new int[,] {
            //1,
            { 1,2 },
            //2,
            { 1,2 },
            //3,
            { 1,3 },
            //4,
            { 1,3 },
            //5,
            { 2,4 },
            //6,
            {3,5 },
            //7,
            {4,5 },
            //8,
            {4,6 },
            //9,
            {4,7 },
            //10,
            {5,7 },
            //11,
            {5,8 },
            //12,
            {6,9 },
            //13,
            {6,10},
            //14,
            {7,11},
            //15,
            {7,12},
            //16,
            {7,13},
            //17,
            {8,14 },
            //18,
            {8,15 },
            //19,
            {8,16 },
            //20,
            {8,17 },
            //21,
            {9,18 },
        };

        /// <summary>
        /// 获得敌人等级范围
        /// </summary>
        /// <returns></returns>
        public static int GetEnemyLvByLv(bool isBoss = false)
        {
            // Rows of EnemyLvByCurrentLv are indexed by currentLV itself, so the table covers
            // currentLV 0 to 20. The last row, index 20, is reused beyond that with an offset.
            int lv = 0;
            if (MainManager.Instance.GetGameData().currentLV > 20)
            {
                // Stages past 20 shift the last range {9,18} up by the excess; at currentLV 25 the
                // offset is 5.
                int add = MainManager.Instance.GetGameData().currentLV - 20;
                if(isBoss)
                {
                    // A boss takes the top of the range, which is 23 in the currentLV 25 example.
                    lv = EnemyLvByCurrentLv[20, 1] + add;
                }
                else
                {
                    // UnityEngine.Random.Range with int bounds excludes the maximum, so a normal
                    // enemy at currentLV 25 gets 14 to 22 and never reaches the boss level.
                    lv = Random.Range(EnemyLvByCurrentLv[20, 0] + add, EnemyLvByCurrentLv[20, 1] + add);
                }
                
            }
            else
            {
                // currentLV must be 0 to 20 here, because a negative value would index outside the
                // table.
                int currentLv = MainManager.Instance.GetGameData().currentLV;
                if (isBoss)
                {
                    // At currentLV 5 the row is {3,5}, so the boss is level 5.
                    lv = EnemyLvByCurrentLv[currentLv, 1];
                }
                else
                {
                    // The upper bound is also excluded here: currentLV 5 returns 3 or 4, and
                    // currentLV 6, with the row {4,5}, always gives 4.
                    lv = Random.Range(EnemyLvByCurrentLv[currentLv, 0], EnemyLvByCurrentLv[currentLv, 1]);
                }
                
            }

            return lv;
        }

        /// <summary>
        /// 根据名字获得模型路径
        /// </summary>
        /// <returns></returns>
        public static string GetModelPath(string name)
        {
            // Only puts the Animal/ folder in front; the name passes through unchanged, including
            // its case.
            return "Animal/"+ name;
        }


    }
}
