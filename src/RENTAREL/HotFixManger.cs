/*
 * Runs the startup resource update as a chain of asynchronous steps, where each step starts a read
 * or copy through Com and continues in a matching Result callback. It first reads the version
 * number held in persistent storage and then the one shipped in StreamingAssets; when the shipped
 * number is higher, it copies the shipped bundles and both tables into persistent storage. It then
 * fetches the server version, and only when that is higher and the run began with HotFixStart, it
 * compares the server and persistent resource tables by name and MD5 and shows the total size of
 * the differing entries through Com. DownloadRes, called afterwards, fetches those bundles and
 * then both tables. Non-fatal paths end in __HotFixComplete, which loads MainScene, while local
 * read or write errors stop at an error log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace RENTAREL
{
    /// <summary>
    /// Single shared instance reached through Instance; Init fills in the server address and the
    /// two table file names before any step runs.
    /// </summary>
    public class HotFixManger : Singleton<HotFixManger>
    {
        /// <summary>
        /// Assigned by HotFixMono.Start; every text read, byte read, delay and panel update in this
        /// class goes through it, so it must be set before StartGame or HotFixStart is called.
        /// </summary>
        public HotFixMono Com;

        /// <summary>
        /// Base server address; table names and the platform folder are joined to it by plain
        /// concatenation, so the default value ends with a slash.
        /// </summary>
        private string strUrlPath;
        //当前应用 名
        private string strCurProjectName;
        /// <summary>
        /// File name of the version table, used unchanged for the StreamingAssets, persistent and
        /// server copies.
        /// </summary>
        private string strVersionTxt;
        /// <summary>
        /// File name of the resource table, a JSON list of ResData entries, used unchanged at all
        /// three locations.
        /// </summary>
        private string strResInfoTxt;
        /// <summary>
        /// Version numbers from the three version tables; they are compared as plain integers, and
        /// a higher number counts as newer.
        /// </summary>
        private int intStreamingVersion;
        private int intPersistentVersion;
        private int intServerVersion;
        //资源表
        //服务器资源列表
        private List<ResData> listServerResInfo;
        //本地资源列表
        private List<ResData> listPersistentResInfo;
        //热更资料列表
        private List<ResData> listHotFixResInfo;
        //本地资源地址
        private string strLocalRes;
        /// <summary>
        /// Sum of the Size values of every entry in listHotFixResInfo, recomputed by
        /// __ComparisonResDifferent and passed to the size panel.
        /// </summary>
        private int intHotFixSize;
        
        /// <summary>
        /// Count of finished bundle downloads in __DownLoadHotFixRes; when it equals the list
        /// count, the last download has reported back.
        /// </summary>
        private int intHotFixComplete;

        /// <summary>
        /// Failed server resource-table reads; a retry happens while the count is below 3, so there
        /// are at most three attempts in total.
        /// </summary>
        private int intGetServerResInfoError;

        /// <summary>
        /// When true, a newer server version leads to the resource comparison and download; when
        /// false, the newer version is skipped and the scene loads.
        /// </summary>
        private bool needHotFix;

        protected override void Init()
        {
            // A set HOTFIX_URL environment variable replaces the built-in server address.
            strUrlPath = Environment.GetEnvironmentVariable("HOTFIX_URL") ?? "https://oss.example/tfu3d/";
            strCurProjectName = "SanGuo";
            strVersionTxt = "Version.txt";
            strResInfoTxt = "ResInfoJson.txt";
        }

        

        protected override void UnInit()
        {
        }

        #region 对外

        /// <summary>
        /// Runs the same version checks and local copy as HotFixStart, but never downloads; a newer
        /// server version only leads to loading the scene.
        /// </summary>
        public void StartGame()
        {
            needHotFix = false;
            __Start();
        }

        public void HotFixStart()
        {
            //主动启动热更
            needHotFix = true;
            __Start();
        }

        /// <summary>
        /// Intended to follow the size panel; it works on the list built by
        /// __ComparisonResDifferent, and with no list it reports success and goes on to fetch the
        /// tables.
        /// </summary>
        public void DownloadRes()
        {
            __DownloadRes();
        }

        #endregion

        #region 开始
        //真正的开始逻辑
        private void __Start()
        {
            Debug.Log($"当前平台是:{Application.platform}");
            //读取本地Persistent版本表
            __GetPersistentVersion(__GetPersistentVersionResult);
        }

        /// <summary>
        /// A failed persistent read is ignored: intPersistentVersion keeps its current value (0 on
        /// a first run), so the shipped version wins the next comparison whenever it is above that.
        /// </summary>
        private void __GetPersistentVersionResult(bool bo)
        {
            Debug.Log($"第一步,结果为{bo.ToString()}  本地persistent版本号:{intPersistentVersion}");
            __LocalVersionContrast();
        }

        //对比本地 ，分情况拷贝压缩包
        private void __LocalVersionContrast()
        {
            __GetStreamingVersion(__LocalVersionContrastResult);
        }

        private void __LocalVersionContrastResult(bool bo)
        {
            Debug.Log($"第二步,结果为{bo.ToString()}  本地Streaming版本号:{intStreamingVersion}");
            if (bo)
            {
                //判断本地版本号
                //本地Streaming版本号 高于 本地 Persistent版本号,拷贝压缩包
                if (intStreamingVersion > intPersistentVersion)
                {
                    Debug.Log("****************************拷贝****************************");
                    __CopyStream2Persistent();
                }
                else
                {
                    Debug.Log("****************************不拷贝****************************");
                    //检查是否有更新(服务器资源版本号高于 本地Persistent资源)
                    __ServerVersionContrast();
                }
            }
            else
            {
                __ShowErrorLog("二、本地Streaming读取“版本表”错误");
            }
        }

        #endregion

        #region Steaming资源拷贝Persistent

        //拷贝 Streaming 到 Persistent
        private void __CopyStream2Persistent()
        {
            __FromJsonGetStreamingRes(__CopyStream2PersistentResult);
        }

        private void __CopyStream2PersistentResult(bool bo)
        {
            if (bo)
            {
                // From here on, persistent storage is treated as being at the shipped version, so
                // the server comparison uses the shipped number.
                intPersistentVersion = intStreamingVersion;

                //版本表，先拷贝
                __CopyStreamming2PersistentDate(strVersionTxt, (versionBo) =>
                {
                    if (!versionBo)
                    {
                        __ShowErrorLog("三、本地Persistent写入“版本表”错误");
                    }
                });
                //资源表，后拷贝
                __CopyStreamming2PersistentDate(strResInfoTxt, (resInfoRes) =>
                {
                    // Only the resource-table copy continues the chain; the version-table copy
                    // above runs alongside it without being awaited and only logs on failure.
                    if (resInfoRes)
                    {
                        //检查是否有更新(服务器资源版本号高于 本地Persistent资源)
                        __ServerVersionContrast();
                    }
                    else
                    {
                        __ShowErrorLog("三、本地Persistent写入“资源表”错误");
                    }
                });
            }
            else
            {
                __ShowErrorLog("三、本地Streaming读取“资源表”错误");
            }
        }

        #endregion

        #region 服务器资源对比

        //检查是否有更新(服务器资源版本号高于 本地Persistent资源)
        private void __ServerVersionContrast()
        {
            //服务器版本号
            __GetServerVersion(__ServerVersionContrastResult);
        }

        private void __ServerVersionContrastResult(bool bo)
        {
            Debug.Log($"第四步,结果为{bo.ToString()}  服务器版本号:{intServerVersion}  persistent版本:{intPersistentVersion}");
            if (bo)
            {
                // Example: server 4 and persistent 3 lead to an update or a skip, depending on
                // needHotFix; server 3 and persistent 3 count as already current.
                if (intServerVersion> intPersistentVersion)
                {
                    if (needHotFix)
                    {
                        Debug.Log("*************服务器为最新版本,开始检查资源列表*************");
                        //开始热更新
                        __HotFixGetDifferentRes();
                    }
                    else
                    {
                        Debug.Log("*************主动跳过更新*************");
                        //热更完成
                        __HotFixComplete();
                    }
                }
                else
                {
                    Debug.Log("*************已是最新资源*************");
                    //热更完成
                    __HotFixComplete();
                }
            }
            else
            {
                // An unreadable server version table does not block play, and the game starts with
                // the local content.
                Debug.Log("四、读取服务器“版本表”错误");
                __HotFixComplete();
            }
        }

        //热更对比资源
        private void __HotFixGetDifferentRes()
        {
            __GetHotFixRes(__HotFixGetDifferentResResult);
        }

        private void __HotFixGetDifferentResResult(bool bo)
        {
            // __GetHotFixRes only ever reports success; its failures retry or log inside it, so
            // nothing else continues from here.
            if (bo)
            {
                Debug.Log($"计算完毕：需要下载的总大小为:{intHotFixSize}字节");
                Com.ShowPanelHotFix(intHotFixSize);
            }
        }

        //下载反映到界面上，也就是开始下载
        private void __DownloadRes()
        {
            __DownLoadHotFixRes(__DownloadResResult);
        }

        /// <summary>
        /// The tables are fetched only after every bundle has arrived, so after a partial download
        /// the old tables stay in place and the next launch still sees a newer server version.
        /// </summary>
        private void __DownloadResResult(bool bo)
        {
            //下载双表（有资源下载失败则不下载，下次仍需热更）
            //注意顺序
            if (bo)
                __DownloadList();
            else
                __HotFixComplete();
        }

        #endregion

        #region 服务器双表下载

        //服务器双表下载
        private void __DownloadList()
        {
            Debug.Log("**************下载服务器双表**************");
            //先拷贝资源表
            __CopyServer2PersistentDate(strResInfoTxt, (bo) =>
            {
                if (!bo)
                {
                    Debug.Log("七.下载服务器资源表错误");
                }
            });
            // The version table is written last, and only its callback finishes the update; the
            // resource-table download above runs alongside it without being awaited.
            __CopyServer2PersistentDate(strVersionTxt, (bo) =>
            {
                if (!bo)
                {
                    Debug.Log("七.下载服务器版本表错误");
                }
                //热更完成;
                __HotFixComplete();
            });
        }

        #endregion
        //完成
        private void __HotFixComplete()
        {
            // Common end point of every non-fatal path; the scene is loaded by name.
            Debug.Log($"热更新完成:跳转场景...");
            //开始游戏，跳场景
            SceneManager.LoadScene("MainScene");
        }

        #region 取Version表
        //读取本地PersistentV版本表
        private void __GetPersistentVersion(Action<bool> callback)
        {
            string pesPath = ToolsManager.Instance.GetReadPersistentABPath() + strVersionTxt;
            Debug.Log("取本地Persistent版本表信息" + pesPath);
            Com.GetText(pesPath, (string str) =>
            {
                // GetText reports request failure as the literal "Error", so both that marker and
                // an empty body count as failure.
                if (str == "Error" || string.IsNullOrEmpty(str))
                {
                    Debug.Log("Persistent 版本表 解析错误");

                    if (callback != null)
                    {
                        callback(false);
                    }
                }
                else
                {
                    try
                    {
                        if (string.IsNullOrEmpty(str) || str == "Error")
                        {
                            Debug.Log("一、A1");
                            if (callback != null)
                            {
                                callback(false);
                            }
                        }
                        else
                        {
                            // The table is JSON mapped to ProInfo, and only its Version is kept;
                            // Trim removes surrounding whitespace before parsing.
                            var info = LitJson.JsonMapper.ToObject<ProInfo>(str.Trim());
                            intPersistentVersion = info.Version;
                            if (callback != null)
                            {
                                callback(true);
                            }
                        }
                    }
                    catch
                    {
                        Debug.Log("一、A2");
                        if (callback != null)
                        {
                            callback(false);
                        }
                    }
                }
            });
        }

        //读取 Streaming 版本表
        private void __GetStreamingVersion(Action<bool> callback)
        {
            // The version table sits in the StreamingAssets base folder, while the bundles sit in
            // the AB folder read by __CopyStreamming2PersistentDates.
            string strPath = ToolsManager.Instance.GetReadStreamingBasePath() + strVersionTxt;
            Debug.Log("第二步实际读取地址:" + strPath);
            Com.GetText(strPath, (string str) =>
            {
                if (str == "Error" || string.IsNullOrEmpty(str))
                {
                    Debug.Log("解析 Streaming 版本表 出错");
                    if (callback != null)
                    {
                        callback(false);
                    }
                }
                else
                {
                    try
                    {
                        var info = LitJson.JsonMapper.ToObject<ProInfo>(str.Trim());
                        intStreamingVersion = info.Version;
                        if (callback != null)
                        {
                            callback(true);
                        }
                    }
                    catch
                    {
                        if (callback != null)
                        {
                            callback(false);
                        }
                    }
                }
            });
        }

        #endregion

        #region 本地资源拷贝
        //从本地Json表拿到 本地Streaming的资源存放
        private void __FromJsonGetStreamingRes(Action<bool> callback)
        {
            string strResInfoPath = ToolsManager.Instance.GetReadStreamingBasePath() + "ResInfoJson.txt";

            List<ResData> list = new List<ResData>();
            List<string> listName = new List<string>();

            // Used only to detect repeated Name values; a repeat ends the copy with false, because
            // persistent files are named after the entry.
            Dictionary<string, ResData> dic = new Dictionary<string, ResData>();

            Debug.Log("第三步、实际读取地址:" + strResInfoPath);

            Com.GetText(strResInfoPath, (string str) =>
            {
                if (str == "Error" || string.IsNullOrEmpty(str))
                {
                    Debug.Log("解析Streaming 资源表 错误");

                    if (callback != null)
                    {
                        callback(false);
                    }
                }
                else
                {
                    try
                    {
                        // The shipped resource table is a JSON list of ResData; only each entry's
                        // Name is used for the copy.
                        list = LitJson.JsonMapper.ToObject<List<ResData>>(str);
                        if (list != null && list.Count > 0)
                        {
                            for (int i = 0; i < list.Count; i++)
                            {
                                if (dic.ContainsKey(list[i].Name) == false)
                                {
                                    dic.Add(list[i].Name, list[i]);
                                    listName.Add(list[i].Name);
                                }
                                else
                                {
                                    Debug.Log("已有资料列表,出现重名资料:" + list[i].Name);
                                    if (callback != null)
                                        callback(false);
                                    return;
                                }
                            }
                        }
                        else
                        {
                            if (callback != null)
                            {
                                callback(false);
                            }
                        }
                        // The collected names are passed on, and the copy's own callback gives the
                        // final result.
                        __CopyStreamming2PersistentDates(listName.ToArray(), callback);
                    }
                    catch
                    {
                        if (callback != null)
                        {
                            callback(false);
                        }
                    }
                }
            });
        }

        //List序列化之后，拷贝为资源
        private void __CopyStreamming2PersistentDates(string[] path, Action<bool> callback)
        {
            //写到Persistent内
            string dirPath = ToolsManager.Instance.GetWritePersistentABPath();

            //真正本地路径
            string strNeedLoadPath = ToolsManager.Instance.GetReadStreamingABPath();

            // Counters shared by every download closure. intNeedLoad is increased before each
            // request starts, and each result arrives on a later frame, so the total is final
            // before the first closure compares against it.
            int intNeedLoad = 0;
            int intComplete = 0;
            int intCopyError = 0;

            Debug.Log("第三步、从连名全地址:" + strNeedLoadPath);
            Debug.Log("第三步、拷贝到:" + dirPath);
            //循环拷贝
            for (int i = 0; i < path.Length; i++)
            {
                intNeedLoad++;
                //资源名
                string strName = path[i] + ".assetbundle";
                //资源地址
                string strReadPath = strNeedLoadPath + strName;

                Com.GetPathByte(strReadPath, strName, (byte[] fileByte, string name) =>
                {
                    // __IsInsideDir rejects a name that would resolve outside the persistent
                    // folder, such as one containing "../", and counts it as an error.
                    if (fileByte != null && fileByte.Length > 0 && __IsInsideDir(dirPath, dirPath + name))
                    {
                        if (Directory.Exists(dirPath) == false)
                        {
                            Directory.CreateDirectory(dirPath);
                        }
                        File.WriteAllBytes(dirPath + name, fileByte);
                    }
                    else
                    {
                        intCopyError++;
                        Debug.Log("__CopyStreamming2PersistentDates 资源:" + name + "加载错误");
                    }
                    intComplete++;
                    if (intComplete == intNeedLoad)
                    {
                        // Example: with 5 names and 1 failure, callback(false) runs after the
                        // fifth completion, and the other four files stay written.
                        if (callback != null)
                            callback(intCopyError == 0);
                        if (intCopyError > 0)
                        {
                            Debug.Log("三、****拷贝资源错误:" + intCopyError);
                        }

                    }
                });
            }
        }

        /// <summary>
        /// Copies one file from the StreamingAssets base folder, where the tables live, into the
        /// persistent AB folder.
        /// </summary>
        private void __CopyStreamming2PersistentDate(string Name, System.Action<bool> callback = null)
        {
            //拷贝到
            string dirPath = ToolsManager.Instance.GetWritePersistentABPath();

            string strReadPath = ToolsManager.Instance.GetReadStreamingBasePath() + Name;
            Com.GetPathByte(strReadPath, Name, (byte[] fileByte, string name) =>
            {
                if (fileByte != null && fileByte.Length > 0)
                {
                    if (Directory.Exists(dirPath) == false)
                    {
                        Directory.CreateDirectory(dirPath);
                    }
                    File.WriteAllBytes(dirPath + name, fileByte);

                    if (callback != null)
                        callback(true);
                }
                else
                {
                    Debug.Log("__CopyStreamming2PersistentDate 资源:" + name + "加载错误");

                    if (callback != null)
                        callback(false);
                }
            });
        }

        #endregion

        #region 取服务器双表和资源表
        //读取服务器版本表
        private void __GetServerVersion(Action<bool> callback)
        {
            // The server version table is read from the base URL, not from a platform folder.
            Com.GetText(strUrlPath + strVersionTxt, (string str) =>
            {
                if (str == "Error" || string.IsNullOrEmpty(str))
                {
                    Debug.Log("获取网络 版本表 有问题");

                    if (callback != null)
                    {
                        callback(false);
                    }
                }
                else
                {
                    try
                    {
                        var info = LitJson.JsonMapper.ToObject<ProInfo>(str.Trim());
                        intServerVersion = info.Version;
                        if (callback != null)
                        {
                            callback(true);
                        }
                    }
                    catch
                    {
                        if (callback != null)
                        {
                            callback(false);
                        }
                    }
                }
            });
        }

        //取热更资源列表
        private void __GetHotFixRes(System.Action<bool> callback)
        {
            //以资源表为依据
            __GetServerResInfo((sBo) =>
            {
                if (sBo)
                {
                    Debug.Log($"服务器资源长度:{listServerResInfo.Count}");

                    __GetPersistentResInfo((pBo) =>
                    {
                        if (pBo)
                        {
                            Debug.Log($"Persistent资源长度:{listPersistentResInfo.Count}");
                            // The comparison runs only after both tables are loaded, because it
                            // reads both list fields directly.
                            __ComparisonResDifferent(listServerResInfo, listPersistentResInfo);
                            if (callback != null)
                                callback(true);
                        }
                        else
                        {
                            Debug.Log("五、Persistent读取“资源表”错误");
                            //读Persistent资源表错误
                            //需要重新拷贝
                            //拷贝
                            __CopyStreamming2PersistentDate(strResInfoTxt, (resInfoRes) =>
                            {
                                if (resInfoRes)
                                {
                                    //重新读Persistent资源表
                                    __HotFixGetDifferentRes();
                                }
                                else
                                {
                                    __ShowErrorLog("五、本地Persistent写入“资源表”错误");
                                }
                            });
                        }
                    });
                }
                else
                {
                    Debug.Log("五、服务器读取“资源表”错误");
                    //首次读取失败，有可能是网络原因，尝试2次重新读取
                    intGetServerResInfoError++;
                    if (intGetServerResInfoError < 3)
                    {
                        // Waits one second and then runs the whole comparison again, starting from
                        // the server table.
                        Com.WaitCall(__HotFixGetDifferentRes, 1);
                    }
                    else
                    {
                        __ShowErrorLog("五、无法读取服务器资源表");
                    }

                }
            });
        }

        //热更资源，添加到一个List
        private void __ComparisonResDifferent(List<ResData> server, List<ResData> local)
        {
            listHotFixResInfo = new List<ResData>();
            //先将本地资源表，转换为Dic
            Dictionary<string, ResData> dicLocal = local.ToDictionary(item => item.Name, item => item);
            intHotFixSize = 0;
            //遍历服务器资源表，对比本地资源表
            for (int i = 0; i < server.Count; i++)
            {
                //1.判断是否和本地资源表匹配 和表对比失败，有可能是新增资料，直接添加
                if (dicLocal.ContainsKey(server[i].Name) == false || dicLocal[server[i].Name] == null)
                {
                    listHotFixResInfo.Add(server[i]);
                    intHotFixSize += server[i].Size;
                    continue;
                }
                //2.MD5不匹配
                if (server[i].Md5 != dicLocal[server[i].Name].Md5)
                {
                    listHotFixResInfo.Add(server[i]);
                    intHotFixSize += server[i].Size;
                }
            }
            // The serialized list is used only for the log line below.
            string strJson = LitJson.JsonMapper.ToJson(listHotFixResInfo);
            Debug.Log($"需要更新的长度:{listHotFixResInfo.Count}   删除列表:{strJson}");
        }

        //服务器资源表
        private void __GetServerResInfo(System.Action<bool> callback)
        {
            Com.GetText(strUrlPath + strResInfoTxt, (string str) =>
            {
                if (str == "Error" || string.IsNullOrEmpty(str))
                {
                    Debug.Log("获取网络 资源表 错误");
                    if (callback != null)
                    {
                        callback(false);
                    }
                }
                else
                {
                    try
                    {
                        Debug.Log("读到服务器 资源表:" + str);
                        // The server list replaces any list from an earlier attempt, so a retry
                        // compares against fresh data.
                        listServerResInfo = LitJson.JsonMapper.ToObject<List<ResData>>(str.Trim());
                        if (callback != null)
                        {
                            callback(true);
                        }
                    }
                    catch
                    {
                        if (callback != null)
                        {
                            callback(false);
                        }
                    }
                }
            });
        }

        //本地Persistent资源表
        private void __GetPersistentResInfo(System.Action<bool> callback)
        {
            string pesPath = ToolsManager.Instance.GetReadPersistentABPath() + strResInfoTxt;
            Com.GetText(pesPath, (string str) =>
            {
                if (str == "Error" || string.IsNullOrEmpty(str))
                {
                    Debug.Log("获取Persistent 资源表 错误");
                    if (callback != null)
                    {
                        callback(false);
                    }
                }
                else
                {
                    try
                    {
                        Debug.Log("读到Persistent资源表:" + str);
                        listPersistentResInfo = LitJson.JsonMapper.ToObject<List<ResData>>(str.Trim());
                        if (callback != null)
                        {
                            callback(true);
                        }
                    }
                    catch
                    {
                        if (callback != null)
                        {
                            callback(false);
                        }
                    }
                }
            });
        }

        //下载热更新资源
        private void __DownLoadHotFixRes(Action<bool> callback)
        {
            // A null list, meaning no comparison ran, is treated the same as an empty one: success
            // with nothing to fetch.
            if (listHotFixResInfo != null && listHotFixResInfo.Count > 0)
            {
                //拷贝的路径
                string dirPath = ToolsManager.Instance.GetWritePersistentABPath();
                // Bundles are fetched from a per-platform folder under the base URL, while the two
                // tables sit at the base URL itself.
                string strPath = strUrlPath + __FromPlatformGetPath();
                int intDownloadError = 0;
                //循环下载热更新资料
                for (int i = 0; i < listHotFixResInfo.Count; i++)
                {
                    string strReadPath = strPath + listHotFixResInfo[i].Name + ".assetbundle";
                    Debug.Log("热更下载:" + strReadPath);
                    Com.GetPathByte(strReadPath, listHotFixResInfo[i].Name, (byte[] fileByte, string name) =>
                    {
                        // The name returned is the entry Name without an extension, so
                        // ".assetbundle" is added for both the check and the write.
                        if (fileByte != null && fileByte.Length > 0 && __IsInsideDir(dirPath, dirPath + name + ".assetbundle"))
                        {
                            if (Directory.Exists(dirPath) == false)
                            {
                                Directory.CreateDirectory(dirPath);
                            }
                            string newPath = dirPath + name + ".assetbundle";
                            Debug.Log("热更写入:" + newPath);
                            File.WriteAllBytes(newPath, fileByte);
                        }
                        else
                        {
                            intDownloadError++;
                            Debug.Log("六、下载服务资源 资源:" + name + "加载错误");
                        }
                        intHotFixComplete++;
                        // Finishing is judged against the whole list count, so the callback runs
                        // once, after the last download reports back.
                        if (intHotFixComplete == listHotFixResInfo.Count)
                        {
                            if (callback != null)
                            {
                                callback(intDownloadError == 0);
                            }
                            if (intDownloadError > 0)
                            {
                                Debug.Log("六、服务器下载完成，错误：" + intDownloadError);
                            }
                        }
                    });
                }
            }
            else
            {
                Debug.Log("热更列表为空，没有需要更新的内容");
                if (callback != null)
                {
                    callback(true);
                }
            }
        }

        //拷贝服务器 到 本地Persistent
        private void __CopyServer2PersistentDate(string Name, System.Action<bool> callback = null)
        {
            //本地写入路径
            string dirPath = ToolsManager.Instance.GetWritePersistentABPath();

            //服务器下载地址
            string strReadPath = strUrlPath + Name;

            // Tables come from the base URL and are written under the same file name in the
            // persistent AB folder.
            Debug.Log("下载地址:" + strReadPath);
            Com.GetPathByte(strReadPath, Name, (byte[] fileByte, string name) =>
            {
                if (fileByte != null && fileByte.Length > 0)
                {
                    if (Directory.Exists(dirPath) == false)
                    {
                        Directory.CreateDirectory(dirPath);
                    }
                    string newPath = dirPath + name;
                    Debug.Log("写入地址:" + newPath);
                    File.WriteAllBytes(newPath, fileByte);

                    if (callback != null)
                        callback(true);
                }
                else
                {
                    Debug.Log("__CopyServer2PersistentDate 资源:" + name + "加载错误");

                    if (callback != null)
                        callback(false);
                }
            });
        }
        #endregion

        #region Other
        
        //输出错误
        private void __ShowErrorLog(string str)
        {
            Debug.LogError(str);
        }

        //判断写入地址是否位于目标目录内
        private static bool __IsInsideDir(string dirPath, string filePath)
        {
            try
            {
                // Both paths are made absolute so that ".." segments are resolved before the
                // comparison; an empty dirPath stands for the current folder.
                string baseFull = Path.GetFullPath(string.IsNullOrEmpty(dirPath) ? "." : dirPath);
                // Adding a trailing separator stops a sibling such as "data2" from passing as
                // inside "data".
                if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()) && !baseFull.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                {
                    baseFull += Path.DirectorySeparatorChar;
                }
                string fileFull = Path.GetFullPath(filePath);
                // Ordinal comparison matches the paths character by character, so differences in
                // case count as different.
                return fileFull.StartsWith(baseFull, StringComparison.Ordinal);
            }
            catch
            {
                // Paths that Path.GetFullPath cannot resolve are treated as outside.
                return false;
            }
        }

        //根据平台读取地址
        private string __FromPlatformGetPath()
        {
            // Maps the running platform to its bundle folder on the server; the editor and player
            // builds of Windows and OSX share a folder.
            switch (Application.platform)
            {
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                    return "Windows/";
                case RuntimePlatform.IPhonePlayer:
                    return "IOS/";
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                    return "OSX/";
                case RuntimePlatform.Android:
                    return "Android/";
            }

            // For unlisted platforms, null concatenates as an empty string, so bundles are then
            // requested from the base URL.
            return null;
        }
        #endregion
    }
}
