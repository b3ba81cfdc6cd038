/*
 * Persists one GameData record as JSON at persistentDataPath/GameData.json through LitJson. Init
 * sets the path and loads the record. If no file exists, defaults are written to disk first and a
 * fresh default record is used. SaveJson_GameData overwrites the file with the current m_GameData,
 * so it depends on Init having set the path.
 */
using UnityEngine;
using System.IO;
using LitJson;

namespace RENTAREL
{
    [System.Serializable]
    public class GameData
    {


        // 金钱
        public int coin;
        //射击时间等级
        public int fireTimeLv;
        //强化等级
        public int qiangHuaLv;
        //过关金币等级
        public int passCoinLv;

        /// <summary>
        /// Fresh saves start flagged as new players on level 1 with both volumes at 1.
        /// </summary>
        public bool isNewPlayer=true;



        public int currentLV=1;

        // 声音开启
        public double yinYueValue = 1;
        public double yinXiaoValue = 1;
         
        public bool isShake=true;



        /// <summary>
        /// Empty until something stores an exit time string.
        /// </summary>
        public string LastExitTimeChou="";//上次退出时间的时间戳

    }

    public class GameDataHandle
    {
        /// <summary>
        /// 数据类
        /// </summary>
        public GameData m_GameData;
        private MainMono Com;
        private string m_GameDataPath;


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

        public void SaveJson_GameData()
        {
            __SaveJson_GameData();
        }

        private void __Init()
        {
            m_GameDataPath = Application.persistentDataPath + "/GameData.json";
            m_GameData = __ReadJson_GameData();
        

            Debug.Log(m_GameDataPath+ "存储数据地址");
        }

        /// <summary>
        /// 读取数据
        /// </summary>
        /// <returns></returns>
        private GameData __ReadJson_GameData()
        {
            //如果本地文件有角色数据则读取使用
            if (File.Exists(m_GameDataPath))
            {
                // Reads the whole file as one JSON string; a missing field keeps the GameData
                // default.
                StreamReader streamReader = new StreamReader(m_GameDataPath);
                string json = streamReader.ReadToEnd();
                streamReader.Close();

                return JsonMapper.ToObject<GameData>(json);
            }
            else
            {
                //新建本地文件

                m_GameData = new GameData();

                // Writes the default record immediately so the next launch takes the file-reading
                // path.
                __SaveJson_GameData();

                return new GameData();
            }
        }

        /// <summary>
        /// 保存数组到JSON
        /// </summary>
        private void __SaveJson_GameData()
        {
            string json = JsonMapper.ToJson(m_GameData);

            // Replaces any existing file instead of appending.
            StreamWriter sw = new StreamWriter(m_GameDataPath);
            sw.Write(json);
            sw.Close();
        }

        private void __RemoveAtAll()
        {
        }
    }
}
