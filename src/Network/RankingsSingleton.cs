/*
 * Keeps one shared client for a ranking service: it holds the player's identity, builds JSON
 * bodies with LitJson and posts them through a NetMono that must be supplied first. SetMono also
 * loads or creates a locally persisted id. BeginNetwordLogin sends that id and, on a reply with
 * code 0, fills user_Id and user_name. Rank requests and score and profile submissions are skipped
 * unless a NetMono is set and user_Id is above zero, so login (or SetUserID) must come first. Each
 * reply is parsed into a small data class whose code must be 0 to count as success.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using LitJson;
using RENTAREL;
using lygame;

namespace Network {
    public class RankingsSingleton
    {
        /// <summary>
        /// Created lazily by Instance on first access; the constructor is private, so all callers
        /// share this one object and its login state.
        /// </summary>
        static RankingsSingleton instance;
        /// <summary>
        /// Shared cryptographic generator used by __SecureRange for the digits of a newly generated
        /// id.
        /// </summary>
        static RandomNumberGenerator rng = RandomNumberGenerator.Create();
        /// <summary>
        /// Runner for the HTTP posts; every request method logs and returns without sending while
        /// it is null.
        /// </summary>
        NetMono mono;
        //权限做实有唯一ID
        string source_id;

        //服务器自动创建的player_id
        public int user_Id;
        /// <summary>
        /// Filled from the login reply; __SubmitBase refuses to send while it is null or empty.
        /// </summary>
        public string user_name;
        /// <summary>
        /// Set at login from the PlayerPrefs int PlayerAvatar as a string (0 when that key is
        /// absent), and sent back unchanged by __SubmitName.
        /// </summary>
        public string user_image;
        /// <summary>
        /// Last successful rank reply of each type, stored by __RankRequest; a newer successful
        /// reply of the same type replaces it.
        /// </summary>
        private RankBackData m_ScoreRankData;
        private RankBackData m_LevelRankData;
        


        /// <summary>
        /// Base that every endpoint path is appended to; a set RANK_SERVICE_URL environment
        /// variable takes precedence over the built-in default.
        /// </summary>
        string m_Path = Environment.GetEnvironmentVariable("RANK_SERVICE_URL") ?? "https://rank-service.example";
        

        string m_TestPath = "http://192.168.1.229:10801";
        /// <summary>
        /// source and game travel in the login body as fixed values next to source_id.
        /// </summary>
        string source = "android";
        string game = "sgyxl";

        private RankingsSingleton()
        {

        }

        public static RankingsSingleton Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RankingsSingleton();
                }
                return instance;
            }
        }

        /// <summary>
        /// Must run before BeginNetwordLogin: it stores the runner and loads or creates the id that
        /// login sends.
        /// </summary>
        public void SetMono(NetMono mono)
        {
            __SetMono(mono);
        }

        /// <summary>
        /// Overrides the id for the next login; calling SetMono afterwards replaces it again with
        /// the persisted or newly generated id.
        /// </summary>
        public void SetSourceID(string Uid)
        {
            source_id = Uid;
        }
        /// <summary>
        /// A positive id set here also lets rank and submit calls through without a login.
        /// </summary>
        public void SetUserID(int _userId)
        {
            user_Id = _userId;
        }
        public int GetUserID() {
            return user_Id;
        }

        public void SetUserName(string _nick)
        {
            user_name = _nick;
        }
        public string GetUserName()
        {
            return user_name;
        }


        /// <summary>
        /// The result only changes user_Id, user_name and user_image; nothing reports back to the
        /// caller whether the login succeeded.
        /// </summary>
        public void BeginNetwordLogin()
        {
            __BeginNetwordLogin();
        }

        public void RankRequest(int type, Action<RankBackData> callback)
        {
            __RankRequest(type, callback);
        }


        public void SubmitScore(int score, int type)
        {
            __SubmitScore(score, type);
        }

        /// <summary>
        /// index becomes the user_image sent to the server, as its decimal string, together with
        /// the current user_name.
        /// </summary>
        public void SubmitBase(int index)
        {
            __SubmitBase(index);
        }
        /// <summary>
        /// Sends name together with the image stored at login; the local user_name is not updated
        /// by this call.
        /// </summary>
        public void SubmitName(string name)
        {
            __SubmitName(name);
        }

        void __SetMono(NetMono _mono)
        {
            mono = _mono;
            source_id = __CreateUnreal();
        }
        /// <summary>
        /// Returns a value from min up to max - 1: four random bytes form a uint, which is reduced
        /// modulo (max - min) and shifted by min. For (10, 99) the modulus is 89, so results run 10
        /// to 98, always two digits. max must exceed min, since a zero modulus throws
        /// DivideByZeroException.
        /// </summary>
        int __SecureRange(int min, int max)
        {
            byte[] bytes = new byte[4];
            rng.GetBytes(bytes);
            uint value = BitConverter.ToUInt32(bytes, 0);
            return min + (int)(value % (uint)(max - min));
        }
        string __CreateUnreal()
        {
            // GetString returns an empty string when the UnrealUid key is missing, which sends
            // control into the generation branch.
            source_id = PlayerPrefs.GetString("UnrealUid");
            if (string.IsNullOrEmpty(source_id)) {
                string part1 = __SecureRange(10, 99).ToString();
                string part2 = __SecureRange(10, 99).ToString();
                string part3 = __SecureRange(10, 99).ToString();
                string part4 = __SecureRange(10, 99).ToString();
                string part5 = __SecureRange(10, 99).ToString();
                string part6 = __SecureRange(10, 99).ToString();
                // The id joins fixed text pieces with six two-digit random numbers, so every
                // generated id has the same length and layout.
                source_id = "Lyz" + part1 + "kk" + part2 + "bd" + part3 + "alki" + part4 + "soie" + part5 + "las" + part6 + "sf";
                LogMag.Log("假唯一被别号已生成");
                // Saving it means later calls on this device read back the same id instead of
                // generating a new one.
                PlayerPrefs.SetString("UnrealUid", source_id);
                return source_id;
            }
            return source_id;
        }




        void __BeginNetwordLogin()
        {
            __NetwordLogin(__NetwordLoginResult);
        }

        void __NetwordLoginResult(UserInfo info) {
            // A failed login (null info) leaves user_Id at its previous value, which stays 0 on a
            // fresh start and keeps the rank and submit calls disabled.
            if (info == null)
            {
                return;
            }
            LogMag.Log("看下内容,code:" + info.code);
            LogMag.Log("看下内容,user_id:" + info.data.user_id);
            user_Id = info.data.user_id;
            user_name = info.data.user_name;
            user_image = PlayerPrefs.GetInt("PlayerAvatar").ToString();
        }

        void __NetwordLogin(Action<UserInfo> callback)
        {
            LogMag.Log("开始请求__NetwordLogin");
            // Without a runner nothing is sent and the callback is never invoked.
            if (mono != null)
            {
                string url = m_Path + "/users/login_by_source_id_0";
                LogMag.Log("开始请求__NetwordLogin,地址:" + url);
                RankingsLoginStruct data = new RankingsLoginStruct();
                data.source = source;
                data.source_id = source_id;
                data.game = game;
                LogMag.Log("请求__NetwordLogin参数,source:" + source + "       game:" + game);
                string json = JsonMapper.ToJson(data);
                // The reply string is handed to this lambda; info is null for unparsable replies
                // or non-zero codes, and that null still reaches callback.
                mono.PostDataCoroutine(url, json, (str) =>
                {
                    LogMag.Log("开始请求__NetwordLogin返回内容:" + str);
                    UserInfo info = __RankingsLoginCallBackHandle(str);

                    if (callback != null)
                    {
                        callback.Invoke(info);
                    }
                });
            }
            else {
                LogMag.Log("RankingsSingleton __NetwordLogin mono is null");
            }
        }
        
        UserInfo __RankingsLoginCallBackHandle(string str) {
            UserInfo callBackInfo = null;
            // LitJson parse errors are swallowed so a malformed reply ends in the logged error
            // below and a null result rather than an exception.
            try { callBackInfo = JsonMapper.ToObject<UserInfo>(str); } catch (JsonException) { }
            if (callBackInfo != null) {
                LogMag.Log("__RankingsLoginCallBackHandle,Code" + callBackInfo.code);
                // code 0 is the only success value; any other code is logged and turned into null.
                if (callBackInfo.code == 0)
                {
                    return callBackInfo;
                }
                else {
                    Debug.LogError("Code:" + callBackInfo.code);
                }
            }
            else {
                Debug.LogError("数据无法解析");
            }
            return null;
        }


        /// <summary>
        /// Results are cached by type: 1 goes to m_ScoreRankData and 0 to m_LevelRankData. Other
        /// types reach the callback without being cached. On failure a toast is shown and the
        /// callback is not called.
        /// </summary>
        void __RankRequest(int type,Action<RankBackData> callback)
        {
            LogMag.Log("开始请求__RankRequest");
            // Both the runner and a positive user_Id are needed; otherwise the request is dropped
            // and callback never runs.
            if (mono != null && user_Id > 0)
            {
                string url = m_Path + "/rank/sgyxl";
                LogMag.Log("开始请求__RankRequest,地址:" + url);
                RankRequestData data = new RankRequestData();
                data.user_id = user_Id;

                // Asks for positions 0 through 99 of the ranking selected by rank_type.
                data.start_num = 0;
                data.end_num = 99;
                data.rank_type = type;
                LogMag.Log("请求__RankRequest参数,source:" + source + "       game:" + game);
                string json = JsonMapper.ToJson(data);
                LogMag.Log("请求__RankRequest,Json:" + json);
                mono.PostDataCoroutine(url, json, (str) =>
                {
                    LogMag.Log("开始请求__RankRequest返回内容:" + str);
                    RankBackData bData = __RankingsRequestCallBackHandle(str);
                    if (bData != null)
                    {
                        if (type == 1)
                        {
                            m_ScoreRankData = bData;

                        }
                        else if (type == 0) { 
                            m_LevelRankData = bData;
                        }
                        if (callback != null) {
                            callback.Invoke(bData);
                        }
                    }
                    else
                    {
                        lygame.LyGames.showToast("数据获取异常");
                    }
                    
                });
            }
            else {
                LogMag.Log("RankingsSingleton __RankRequest mono is null user_Id:" + user_Id);
            }
        }
        /// <summary>
        /// 分数排行用的1，关卡用的0
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        RankBackData __RankingsRequestCallBackHandle(string str)
        {
            RankBackData callBackInfo = null;
            // Same handling as the login reply: parse errors and non-zero codes both give null,
            // which __RankRequest treats as failure.
            try { callBackInfo = JsonMapper.ToObject<RankBackData>(str); } catch (JsonException) { }
            if (callBackInfo != null)
            {
                LogMag.Log("__RankingsRequestCallBackHandle,Code" + callBackInfo.code);
                if (callBackInfo.code == 0)
                {
                    return callBackInfo;
                }
                else
                {
                    Debug.LogError("Code:" + callBackInfo.code);
                    return null;
                }
            }
            else
            {
                Debug.LogError("数据无法解析");
                return null;
            }
        }

        void __SubmitScore(int score,int type)
        {
            LogMag.Log("__SubmitScore");
            // Requires a runner and a positive user_Id, like __RankRequest.
            if (mono != null && user_Id>0)
            {
                string url = m_Path + "/upload_game_score/sgyxl";
                LogMag.Log("开始请求__SubmitScore,地址:" + url);
                SubmitRankScore data = new SubmitRankScore();
                data.user_id = user_Id;
                data.rank_type = type;
                data.score = score;
                LogMag.Log("请求__SubmitScore参数,user_Id:" + user_Id + "      type"+ type + "       score:" + score);
                string json = JsonMapper.ToJson(data);
                LogMag.Log("请求__SubmitScore,Json:" + json);
                mono.PostDataCoroutine(url, json, (str) =>
                {
                    LogMag.Log("开始请求__SubmitScore返回内容:" + str);
                    // The parsed result is discarded; a failed submission shows up only in the
                    // error log.
                    __SubmitScoreCallBackHandle(str);
                });
            }
            else {
                LogMag.Log("RankingsSingleton __SubmitScore mono is null user_Id:" + user_Id);
            }
        }

        SubmitRankScoreResule __SubmitScoreCallBackHandle(string str)
        {
            SubmitRankScoreResule callBackInfo = null;
            try { callBackInfo = JsonMapper.ToObject<SubmitRankScoreResule>(str); } catch (JsonException) { }
            if (callBackInfo != null)
            {
                LogMag.Log("__SubmitScoreCallBackHandle,Code" + callBackInfo.code);
                if (callBackInfo.code == 0)
                {
                    return callBackInfo;
                }
                else
                {
                    Debug.LogError("Code:" + callBackInfo.code);
                }
            }
            else
            {
                Debug.LogError("数据无法解析");
            }
            return null;
        }

        void __SubmitBase(int index)
        {
            LogMag.Log("__SubmitBase");
            // Unlike __SubmitName, this path also requires a stored non-empty user_name, because
            // that name is sent alongside the new image.
            if (mono != null && user_Id > 0 && !string.IsNullOrEmpty(user_name))
            {
                string url = m_Path + "/users/improve_user_baseI_info_0";
                LogMag.Log("开始请求__SubmitBase,地址:" + url);
                SubmitBaseInfo data = new SubmitBaseInfo();
                data.user_id = user_Id;
                data.user_name = user_name;
                data.user_image = index.ToString();
                LogMag.Log("请求__SubmitBase参数,user_Id:" + user_Id + "      type" + index + "       score:");
                string json = JsonMapper.ToJson(data);
                LogMag.Log("请求__SubmitBase,Json:" + json);
                mono.PostDataCoroutine(url, json, (str) =>
                {
                    LogMag.Log("开始请求__SubmitBase返回内容:" + str);
                    __SubmitBaseCallBackHandle(str);
                });
            }
            else
            {
                LogMag.Log("RankingsSingleton __SubmitBase mono is null user_Id:" + user_Id + " user_name:" + user_name);
            }
        }

        void __SubmitName(string name)
        {
            LogMag.Log("__SubmitBase");
            // name must not be null, since name.Length is read directly; an empty name is skipped
            // with the log below.
            if (mono != null && user_Id > 0 && name.Length >= 1)
            {
                // Shares the endpoint and body type with __SubmitBase; each call changes one field
                // and fills the other from local state.
                string url = m_Path + "/users/improve_user_baseI_info_0";
                LogMag.Log("开始请求__SubmitBase,地址:" + url);
                SubmitBaseInfo data = new SubmitBaseInfo();
                data.user_id = user_Id;
                data.user_name = name;
                data.user_image = user_image;
                LogMag.Log("请求__SubmitBase参数,user_Id:" + user_Id + "      type" + user_image + "       score:");
                string json = JsonMapper.ToJson(data);
                LogMag.Log("请求__SubmitBase,Json:" + json);
                mono.PostDataCoroutine(url, json, (str) =>
                {
                    LogMag.Log("开始请求__SubmitBase返回内容:" + str);
                    __SubmitBaseCallBackHandle(str);
                });
            }
            else
            {
                LogMag.Log("RankingsSingleton __SubmitBase mono is null user_Id:" + user_Id + " user_name:" + user_name);
            }
        }

        SubmitBaseInfoResule __SubmitBaseCallBackHandle(string str)
        {
            SubmitBaseInfoResule callBackInfo = null;
            // A null result is only logged here; both submit paths ignore the return value.
            try { callBackInfo = JsonMapper.ToObject<SubmitBaseInfoResule>(str); } catch (JsonException) { }
            if (callBackInfo != null)
            {
                LogMag.Log("SubmitBaseInfoResule,Code" + callBackInfo.code);
                if (callBackInfo.code == 0)
                {
                    return callBackInfo;
                }
                else
                {
                    Debug.LogError("Code:" + callBackInfo.code);
                }
            }
            else
            {
                Debug.LogError("数据无法解析");
            }
            return null;
        }
    }


    //登陆
    public class RankingsLoginStruct
    {
        /// <summary>
        /// LitJson maps these field names straight to JSON keys, so renaming a field changes the
        /// body the server receives; the same holds for every class below.
        /// </summary>
        public string source;
        public string source_id;
        public string game;
    }
    //请求排行数据
    public class RankRequestData
    {
        /// <summary>
        /// start_num and end_num bound the slice of positions requested.
        /// </summary>
        public int user_id;
        public int start_num;
        public int end_num;
        public int rank_type;
    }
    /// <summary>
    /// Reply shape for rank requests: code 0 signals success, and data holds all_rank and my_rank.
    /// </summary>
    public class RankBackData {
        public int code;
        public string msg;
        public RankGroup data;
    }
    public class RankGroup {
        public RankUserData[] all_rank;
        public RankUserData my_rank;
    }
    public class RankUserData {
        public int rank;
        public int user_id;
        public string user_name;
        public int user_sex;
        public string user_image;
        public int rank_score;
    }

    //提交进度
    public class SubmitRankScore {
        /// <summary>
        /// Body of a score upload; rank_type uses the same ranking ids as RankRequest.
        /// </summary>
        public int user_id;
        public int rank_type;
        public int score;
    }
    /// <summary>
    /// Reply shape for score uploads; only code is read, by __SubmitScoreCallBackHandle.
    /// </summary>
    public class SubmitRankScoreResule {
        public int code;
        public string msg;
        public string data;
    }

    //提交用户信息
    public class SubmitBaseInfo {
        /// <summary>
        /// The two submit methods above leave user_phone and user_sex unset, so they go out as null
        /// and 0.
        /// </summary>
        public int user_id;
        public string user_name;
        public string user_phone;
        public string user_image;
        public int user_sex;
    }
    public class SubmitBaseInfoResule {
        public int code;
        public string msg;
        public string data;
    }
    
}
