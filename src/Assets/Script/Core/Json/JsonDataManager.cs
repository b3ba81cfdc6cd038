/*
 * Loads one game-data object from a JSON file in Unity's persistent data folder and saves it back
 * with LitJson. Init must run first, since it sets the file path that reading and saving use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using RENTAREL;
using UnityEngine;


namespace Assets.Script.Core.Json
{
    public class JsonDataManager : Singleton<JsonDataManager>
    {
        public MNXD_GameData data;
        private String defaultJsonPath;


        protected override void Init()
        {
            defaultJsonPath = Application.persistentDataPath + "/MNXD_Game_Data.json";
            Debug.Log(defaultJsonPath);
            data = ReadJsonData();
        }

        protected override void UnInit()
        {
        }

        /// <summary>
        /// Serializes the current data and overwrites the whole file at the path set by Init.
        /// </summary>
        public void SaveByJson()
        {
            string jsonStr = JsonMapper.ToJson(data);
            StreamWriter sw = new StreamWriter(defaultJsonPath);
            sw.Write(jsonStr);  //写入
            sw.Close();
        }


        public MNXD_GameData ReadJsonData()
        {
            if (File.Exists(defaultJsonPath))
            {
                StreamReader sr = new StreamReader(defaultJsonPath);
                String jsonStr = sr.ReadToEnd();
                sr.Close();
                return JsonMapper.ToObject<MNXD_GameData>(jsonStr);
            }
            else
            {
                // With no file yet, an empty object is saved so that the file exists next time.
                // The method then returns a second new instance, which Init stores in data.
                data = new MNXD_GameData();
                SaveByJson();
                return new MNXD_GameData();
            }
        }
    }


    public class MNXD_GameData : JsonDataManager
    {
        public int aa;
        public List<double[]> ListPos;

        public List<double[]> ListRota;

        public List<int> ListType;
        /// <summary>
        /// 全部删除 不然应为有null 无法序列化不存进去
        /// </summary>
        public void RemoveAtAll()
        {
            ListPos = null;
            ListRota = null;
            ListType = null;
        }
    }
}
