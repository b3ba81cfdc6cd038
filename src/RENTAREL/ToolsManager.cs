/*
 * Serves as a lazily created singleton front for the framework's helpers, reached through
 * ToolsManager.Instance. The caller stores the MainMono with SetComponent and then calls Init,
 * which builds the picture, delay, audio, effect, camera, math and asset-bundle handlers and hands
 * Com to all but the delay handler. After that, almost every public method simply forwards to one
 * of them. A few jobs are done here directly: loading from Resources, destroying and toggling
 * objects, an in-place XOR transform of byte data, and building per-platform persistent and
 * streaming asset-bundle paths.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Text;
using System.IO;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.Events;
using System.Security.Cryptography;

namespace RENTAREL
{
    /// <summary>
    /// 框架管理器 工具
    /// </summary>
    public class ToolsManager
    {

        //管理器

        public MainMono Com;
        /// <summary>
        /// All seven handler fields stay null until Init runs. Forwarding methods called earlier
        /// throw NullReferenceException, while FixedUpdata and RemoveAllDelay check for null first.
        /// </summary>
        public PictureHandle PH;//图片管理器
        public DelayHandle DH;//延时运行处理器
        public AudioHandle AH;//音频管理
        public EffectHandle EH;//特效管理
        public CameraHandle CaH;//摄像机管理
        public MathHandle MH;//数学管理器
        public ABHandle ABH;//AB包加载管理器

        /// <summary>
        /// 初始化管理器 框架入口
        /// </summary>
        public void Init()
        {
            //图片处理中心
            PH = new PictureHandle();
            // Com here is whatever SetComponent stored. If it is still null, MH.Init below fails
            // when it reads Com.m_tranCanvas.
            PH.SetCom(Com);

            //延时运行处理中心
            DH = new DelayHandle();

            //音频管理
            AH = new AudioHandle();
            AH.SetCom(Com);
            // SetCom comes before each Init call, so the handler already holds Com while it sets
            // up.
            AH.Init();

            //特效管理
            EH = new EffectHandle();
            EH.SetCom(Com);
            EH.Init();

            //摄像机处理中心
            CaH = new CameraHandle();
            // CaH receives Com but gets no Init call here.
            CaH.SetCom(Com);

            //数学计算处理
            MH = new MathHandle();
            MH.SetCom(Com);
            // Fills MH.PanelReferenceResolution from the canvas scaler, so
            // GetPanelReferenceResolution returns zero before this line runs.
            MH.Init();

            //AB包加载处理
            ABH = new ABHandle();
            ABH.SetCom(Com);
            ABH.Init();
        }

        /// <summary>
        /// 清除 框架
        /// </summary>
        public void RemoveAtAll()
        {
            // Clears the handlers in this order and keeps the handler objects rather than setting
            // them to null. MH is not among them; its only state is the panel resolution and the
            // random generator.
            PH.RemoveAtAll();
            DH.RemoveAtAll();
            AH.RemoveAtAll();
            EH.RemoveAtAll();
            ABH.RemoveAtAll();

            CaH.RemoveAtAll();
        }

        public void RemoveAtAllEffect()
        {
            // Clears only the effect handler and leaves audio, delays and camera alone.
            EH.RemoveAtAll();
        }
        #region 相机相关

        public void FixedUpdata()
        {
            // The null check allows this to be called before Init has created CaH.
            if (CaH != null)
            {
                CaH.FixedUpdate();
            }
        }
        #endregion
        #region 图片相关
        /// <summary>
        /// 截取游戏画面
        /// </summary>
        public Texture SavePictrue(int index)
        {
            // The Texture2D from PictureHandle is returned as Texture, and the capture is also
            // written to disk on every call.
            return PH.SavePictrue(index);
        }
        /// <summary>
        /// 保存获奖界面的图片
        /// </summary>
        /// <returns></returns>
        public Texture SaveWinPictrue()
        {
            return PH.SaveWinPictrue();
        }
        #endregion
        #region 延时器相关
        /// <summary>
        /// 设置协调
        /// </summary>
        /// <param name="com"></param>
        public void SetComponent(MainMono com)
        {
            // Must be called before Init, which passes this value on to the handlers.
            Com = com;
        }
        /// <summary>
        /// 延时运行
        /// </summary>
        /// <param name="time"></param>
        /// <param name="callback"></param>
        public strDelay DelayCall(float time, Action callback)
        {
            // The returned strDelay is the value that RemoveDelay accepts.
            return DH.DelayCall(time, callback);
        }
        /// <summary>
        /// 延时运行不受scale影响
        /// </summary>
        /// <param name="time"></param>
        /// <param name="callback"></param>
        public strDelay DelayCallUnScale(float time, Action callback)
        {
            return DH.DelayCallUnScale(time, callback);
        }
        /// <summary>
        /// 移除延时
        /// </summary>
        /// <param name="data"></param>
        public void RemoveDelay(strDelay data)
        {
            DH.RemoveDelay(data);
        }
        /// <summary>
        /// 显示Delay日志
        /// </summary>
        public void ShowDelayLog()
        {
            DH.ShowDelayLog();
        }
        #endregion
        #region 音频相关
        /// <summary>
        /// 播放index音频
        /// </summary>
        /// <param name="index"></param>
        /// <param name="loop"></param>
        public void PlayBgAudio(int index, bool loop = false)
        {
            AH.PlayBGIndex(index);
        }
        /// <summary>
        /// 播放index音频
        /// </summary>
        /// <param name="index"></param>
        /// <param name="loop"></param>
        public void PlayAudio(int index, bool loop = false)
        {
            // loop is forwarded to AH.PlayIndex.
            AH.PlayIndex(index, loop);
        }
        /// <summary>
        /// 停止音效
        /// </summary>
        /// <param name="index"></param>
        public void StopAudio(int index)
        {
            AH.StopIndex(index);
        }
        /// <summary>
        /// 关闭所有的音效
        /// </summary>
        public void StopAudtioAtAll()
        {
            AH.StopAtAll();
        }

        /// <summary>
        /// 关背景声
        /// </summary>
        /// <param name="bo"></param>
        public void SwitchBgAudio(bool bo)
        {
            AH.SwitchBgAudio(bo);
        }
        /// <summary>
        /// 关闭所有音频
        /// </summary>
        /// <param name="bo"></param>
        public void SwitchAudioAtAll(bool bo)
        {
            AH.SwitchAudioAtAll(bo);
        }
        #endregion
        #region 特效相关
        /// <summary>
        /// 粒子特效显示
        /// </summary>
        /// <param name="str"></param>
        /// <param name="pos"></param>
        /// <param name="info"></param>
        /// <param name="pool"></param>
        /// <param name="parent"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public GameObject ShowTipsEffect(string str, Vector3 pos, string info, bool pool = false, Transform parent = null, Action<GameObject> callback = null)
        {
            return EH.ShowTipsEffect(str, pos, info, pool, parent, callback);
        }

        /// <summary>
        /// 粒子特效显示
        /// </summary>
        /// <param name="str"></param>
        /// <param name="pos"></param>
        /// <param name="rota"></param>
        /// <param name="lifeSeconds"></param>
        /// <param name="pool"></param>
        /// <param name="parent"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public GameObject ShowEffect(string str, Vector3 pos, Vector3 rota, float lifeSeconds = 0, bool pool = false, Transform parent = null, Action<GameObject> callback = null)
        {
            // Arguments, defaults included, go to EH.ShowEffect unchanged; ShowEffectPool below is
            // the variant without a pool flag.
            return EH.ShowEffect(str, pos, rota, lifeSeconds, pool, parent, callback);
        }

        /// <summary>
        /// 粒子特效显示(Pool)
        /// </summary>
        /// <param name="str"></param>
        /// <param name="pos"></param>
        /// <param name="rota"></param>
        /// <param name="lifeSeconds"></param>
        /// <param name="parent"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public GameObject ShowEffectPool(string str, Vector3 pos, Vector3 rota, float lifeSeconds = 0, Transform parent = null, Action<GameObject> callback = null)
        {
            return EH.ShowEffectPool(str, pos, rota, lifeSeconds, parent, callback);
        }
        /// <summary>
        /// 飘字特效
        /// </summary>
        /// <param name="str"></param>
        /// <param name="pos"></param>
        /// <param name="rota"></param>
        /// <param name="lifeSeconds"></param>
        /// <param name="parent"></param>
        /// <param name="parameter"></param>
        /// <param name="callback"></param>
        public void ShowTextEffect(string str, Vector3 pos, Vector3 rota, float lifeSeconds = 0, Transform parent = null, string parameter = "", Action<GameObject> callback = null)
        {
            EH.ShowTextEffect(str, pos, rota, lifeSeconds, parent, parameter, callback);
        }
        /// <summary>
        /// 隐藏特效
        /// </summary>
        /// <param name="obj"></param>
        public void HideEffect(GameObject obj)
        {
            EH.HideEffect(obj);
        }
        #endregion
        #region 相机相关
        /// <summary>
        /// 设置摄像头相机
        /// </summary>
        /// <param name="pos"></param>
        public void SetCamera(Vector3 pos)
        {
            CaH.SetCameraPos(pos);
        }

        /// <summary>
        /// 强制修改摄像机到某个位置
        /// </summary>
        /// <param name="pos"></param>
        public void SetMandatoryCamera(Vector3 pos)
        {
            CaH.SetMandatoryCamera(pos);
        }
        /// <summary>
        /// 强制修改摄像机到某个角度
        /// </summary>
        /// <param name="rota"></param>
        public void SetMandatoryCameraRota(Vector3 rota)
        {
            CaH.SetMandatoryCameraRota(rota);
        }
        /// <summary>
        /// 强制修改摄像机到某个相对位置
        /// </summary>
        /// <param name="pos"></param>
        public void SetMandatoryCameraLocalPos(Vector3 pos)
        {
            CaH.SetMandatoryCameraLocalPos(pos);
        }
        /// <summary>
        /// 设置摄像机动画
        /// </summary>
        /// <param name="pos"></param>
        public void SetAnimCamera(Vector3 pos, float time, Action callback = null)
        {
            // This overload without a rotation maps to the three-argument CaH.AnimSetToPos; the
            // SetAnimCamera2 that takes rota uses the four-argument overload.
            CaH.AnimSetToPos(pos, time, callback);
        }
        /// <summary>
        /// 设置摄像机动画（自动看向某个方向）
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="callback"></param>
        public void SetAnimCamera2(Vector3 pos, float time, Vector3 rota, Action callback = null)
        {
            CaH.AnimSetToPos(pos, time, rota, callback);
        }
        /// <summary>
        /// 设置摄像机动画（自动看向某个方向）
        /// </summary>
        /// <param name="pos"></param>
        public void SetAnimCamera2(Vector3 pos)
        {
            // The one-argument SetAnimCamera2 calls the separately named AnimSetToPos2, not
            // AnimSetToPos.
            CaH.AnimSetToPos2(pos);
        }
        /// <summary>
        /// 开启特殊视角模式
        /// </summary>
        /// <param name="view"></param>
        public void SetFieldOfView(float view, float time)
        {
            CaH.SetFieldOfView(view, time);
        }
        /// <summary>
        /// 获取相机坐标
        /// </summary>
        /// <returns></returns>
        public Vector3 GetCameraPos()
        {
            return CaH.GetCameraPos();
        }

        /// <summary>
        /// 移除全部延时功能
        /// </summary>
        public void RemoveAllDelay()
        {

            // Unlike RemoveDelay, this checks for null, so it can be called before Init without
            // throwing.
            if (DH != null)
            {
                DH.RemoveAtAll();
            }
        }
        #endregion
        #region 加载相关

        /// <summary>
        /// 同步加载
        /// </summary>
        /// <param name="str"></param>
        /// <param name="pos"></param>
        /// <param name="rota"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public GameObject ResourcesLoad(string str, Vector3 pos, Quaternion rota, Transform parent = null)
        {
            return __ResourcesLoad(str, pos, rota, parent);
        }
        public GameObject ResourcesLoad(string str)
        {
            // Places the instance at the world origin with no parent.
            return __ResourcesLoad(str, Vector3.zero, new Quaternion(0, 0, 0, 0), null);
        }

        public Texture ResourcesLoadTexture(string str)
        {
            return __ResourcesLoadTexture(str);
        }

        public Material ResourcesLoadMaterial(string str)
        {
            return __ResourcesLoadMaterial(str);
        }
        /// <summary>
        /// 销毁GameObject
        /// </summary>
        /// <param name="obj"></param>
        public void DestroyObj(GameObject obj)
        {
            __DestroyObj(obj);
        }


        /// <summary>
        /// 获取图片
        /// </summary>
        /// <param name="index"></param>
        /// <param name="raw"></param>
        public void GetPictrue(int index, RawImage raw)
        {
            // Handled by Com rather than by any handler, so SetComponent must have run.
            Com.ReadPictrue(index, raw);
        }
        /// <summary>
        /// 从服务器获取图片设置给RawImage
        /// </summary>
        /// <param name="pathf"></param>
        /// <param name="size"></param>
        /// <param name="raw"></param>
        public void ReadNetImage2(string pathf, Vector2 size, RawImage raw)
        {
            // Also goes straight to Com, with the size and target RawImage passed through.
            Com.ReadNetImage2(pathf, size, raw);
        }

        #endregion
        #region 其他辅助
        /// <summary>
        /// XZ平面求交点
        /// </summary>
        /// <param name="lineAStart"></param>
        /// <param name="lineAEnd"></param>
        /// <param name="lineBStart"></param>
        /// <param name="lineBEnd"></param>
        /// <returns></returns>
        public Vector3 GetIntersectionXZ(Vector3 lineAStart, Vector3 lineAEnd, Vector3 lineBStart, Vector3 lineBEnd)
        {
            return MH.GetIntersectionXZ(lineAStart, lineAEnd, lineBStart, lineBEnd);
        }
        /// <summary>
        /// xy平面求交点
        /// </summary>
        /// <param name="lineAStart"></param>
        /// <param name="lineAEnd"></param>
        /// <param name="lineBStart"></param>
        /// <param name="lineBEnd"></param>
        /// <returns></returns>
        public Vector3 GetIntersectionXY(Vector3 lineAStart, Vector3 lineAEnd, Vector3 lineBStart, Vector3 lineBEnd)
        {
            return MH.GetIntersectionXY(lineAStart, lineAEnd, lineBStart, lineBEnd);
        }
        /// <summary>
        /// 前层XY轴某一角度绕中心点旋转
        /// </summary>
        /// <param name="angle"></param>
        /// <param name="v3"></param>
        /// <returns></returns>
        public Vector3 RotaFormCenterXY(float angle, Vector3 v3)
        {
            return MH.RotaFormCenterXY(angle, v3);
        }
        /// <summary>
        /// 前层XZ轴某一角度绕中心点旋转
        /// </summary>
        /// <param name="angle"></param>
        /// <param name="v3"></param>
        /// <returns></returns>
        public Vector3 RotaFormCenterXZ(float angle, Vector3 v3)
        {
            return MH.RotaFormCenterXZ(angle, v3);
        }
        /// <summary>
        /// 获取某个点附近的范围的随机点位
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public Vector3 GetCirclePoint(Vector3 pos, float m_Radius)
        {
            return MH.GetCirclePoint(pos, m_Radius);
        }
        /// <summary>
        /// 随机扇形内点位
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public Vector3 GetSectorPoint(Vector3 pos, float m_Radius, int angleMin, int angleMax)
        {
            return MH.GetSectorPoint(pos, m_Radius, angleMin, angleMax);
        }

        public Vector2 RotaFormCenterXY(float angle, Vector2 v2)
        {
            return MH.RotaFormCenterXY(angle, v2);
        }

        public Vector3 Pos3D2Panel(Vector3 pos3d)
        {
            // MathHandle computes a Vector2, which reaches the caller as a Vector3 with z 0.
            return MH.Pos3D2Panel(pos3d);
        }
        public bool IsInSidePloy(List<Vector2> points, Vector2 chkP)
        {
            return MH.IsInSidePloy(points, chkP);
        }
        #endregion
        #region 待废弃
        public AudioClip GetAudio(int index)
        {
            return AH.GetAudio(index);
        }
        public Vector2 GetPanelReferenceResolution()
        {
            // Reads the field that MH.Init filled; it is (0, 0) until Init runs.
            return MH.PanelReferenceResolution;
        }
        /// <summary>
        /// 加密资源文件
        /// </summary>
        void EncryptFile(string resFile)
        {
            // Private, so only code inside ToolsManager can call it; the named file is rewritten
            // in place.
            __EncryptFile(resFile);
        }
        /// <summary>
        /// 解码
        /// </summary>
        /// <param name="data_bytes"></param>
        public byte[] Decode(byte[] data_bytes)
        {
            // Alters the passed array itself and returns that same array, so the caller's buffer
            // changes too.
            return __Decode(data_bytes);
        }
        #endregion

        #region AB包加载
        /// <summary>
        /// 异步加载ab包 预制体
        /// </summary>
        /// <param name="str"></param>
        /// <param name="callback"></param>
        /// <param name="level"></param>
        public void ABLoadPanelAsync(string str, Action<GameObject> callback, panelLevel level = panelLevel.Normal)
        {
            ABH.ABLoadPanelAsync(str, callback, level);
        }
        /// <summary>
        /// 同步加载预制体
        /// </summary>
        /// <param name="str"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public GameObject ABLoadPanel(string str, panelLevel level = panelLevel.Normal)
        {
            return ABH.ABLoadPanel(str, level);
        }

        /// <summary>
        /// 异步加载ab包 obj
        /// </summary>
        /// <param name="str"></param>
        /// <param name="pos"></param>
        /// <param name="rota"></param>
        /// <param name="parent"></param>
        /// <param name="callback"></param>
        public void ABLoadObjAsync(string str, Vector3 pos, Quaternion rota, Transform parent, Action<GameObject> callback)
        {
            ABH.ABLoadObjAsync(str, pos, rota, parent, callback);
        }
        /// <summary>
        /// 异步加载ab包 obj
        /// </summary>
        /// <param name="str"></param>
        /// <param name="callback"></param>
        public void ABLoadObjAsync(string str, Action<GameObject> callback)
        {
            // Passes the world origin and no parent to the full overload.
            ABH.ABLoadObjAsync(str, Vector3.zero, new Quaternion(0, 0, 0, 0), null, callback);
        }

        /// <summary>
        /// 异步加载
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="str"></param>
        /// <param name="callback"></param>
        public void ABLoadAnyAsync<T>(string str, Action<T> callback) where T : UnityEngine.Object
        {
            ABH.ABLoadAnyAsync<T>(str, callback);
        }

        /// <summary>
        /// 检查是否已缓存
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public bool CheckIsLoad(string str)
        {

            return ABH.CheckIsLoad(str);
        }

        public int Str2Int(string str)
        {
            return MH.Str2Int(str);
        }
        public float Str2Float(string str)
        {
            return MH.Str2Float(str);
        }
        /// <summary>
        /// 获取PersistentAB包的路径（可写）
        /// </summary>
        /// <returns></returns>
        public string GetWritePersistentABPath()
        {
            return __GetWritePersistentABPath();
        }
        /// <summary>
        /// 获取PersistentAB包的路径（可读）
        /// </summary>
        /// <returns></returns>
        public string GetReadPersistentABPath()
        {
            return __GetReadPersistentABPath();
        }
        /// <summary>
        /// 获取PersistentAB包的路径
        /// </summary>
        /// <returns></returns>
        public string GetABReadPersistentPath()
        {
            return __GetABReadPersistentPath();
        }
        /// <summary>
        /// 获取资源包的路径
        /// </summary>
        /// <returns></returns>
        public string GetReadStreamingABPath()
        {
            return __GetReadStreamingABPath();
        }
        /// <summary>
        /// 获取资源包的路径
        /// </summary>
        /// <returns></returns>
        public string GetReadStreamingBasePath()
        {
            return __GetReadStreamingBasePath();
        }
        public void SwitchObj(GameObject obj, bool bo)
        {
            __SwitchObj(obj, bo);
        }
        #endregion


        #region 功能实现
        GameObject __ResourcesLoad(string str, Vector3 pos, Quaternion rota, Transform parent)
        {
            // Resources.Load takes a path under a Resources folder, without the file extension,
            // and returns null when nothing is found there.
            UnityEngine.Object pf = Resources.Load(str);
            if (pf != null)
            {
                // The clone is cast with as, so an asset that is not a GameObject gives null
                // without the log line below.
                return GameObject.Instantiate(pf, pos, rota, parent) as GameObject;
            }
            LogMag.Log("MainManager __ResourcesLoad Resources load " + str + " is null");
            return null;
        }
        Material __ResourcesLoadMaterial(string str)
        {
            UnityEngine.Object pf = Resources.Load(str);
            if (pf != null)
            {
                // Instantiate makes a separate Material copy, so changes to it leave the loaded
                // asset untouched.
                return GameObject.Instantiate(pf) as Material;
            }
            LogMag.Log("MainManager __ResourcesLoad Resources load " + str + " is null");
            return null;
        }

        Texture __ResourcesLoadTexture(string str)
        {
            UnityEngine.Object pf = Resources.Load(str);
            if (pf != null)
            {
                // Returns the loaded asset itself rather than a copy; a missing asset or one that
                // is not a texture gives null without logging.
                return pf as Texture;
            }
            return null;
        }

        void __DestroyObj(GameObject obj)
        {
            if (obj != null)
            {
                // Destroy takes effect at the end of the current frame, not immediately.
                GameObject.Destroy(obj);
                obj = null;
            }
        }

        /// <summary>
        /// 解密自身编辑器模式用的dcrypt
        /// </summary>
        /// <param name="data_bytes"></param>
        byte[] __Decode(byte[] data_bytes)
        {
            // Each byte is XORed with the key byte at the same index modulo the key length; with a
            // 3-byte key, for example, data byte 4 uses key byte 1. Applying XOR twice with the
            // same key restores the input, so this undoes __EncryptFile.
            byte[] bKey = Encoding.UTF8.GetBytes("XOR_KEY_PLACEHOLDER");
            for (int i = 0; i < data_bytes.Length; i++)
            {
                // Writes back into data_bytes, so no new array is allocated.
                data_bytes[i] = (byte)(data_bytes[i] ^ bKey[i % bKey.Length]);
            }
            return data_bytes;
        }
        /// <summary>
        /// 加密自身 编辑器模式用的dcrypt
        /// </summary>
        /// <param name="resFile"></param>
        void __EncryptFile(string resFile)
        {
            // Reads the whole file into memory and overwrites it with the transformed bytes, so
            // running it twice restores the original file.
            byte[] data_bytes = File.ReadAllBytes(resFile);
            byte[] bKey = Encoding.UTF8.GetBytes("XOR_KEY_PLACEHOLDER");
            for (int i = 0; i < data_bytes.Length; i++)
            {
                data_bytes[i] = (byte)(data_bytes[i] ^ bKey[i % bKey.Length]);
            }
            File.WriteAllBytes(resFile, data_bytes);
        }


        /// <summary>
        /// Returns a plain file-system path to the platform subfolder in persistent data, such as
        /// persistentDataPath + "/Android/". Platforms that are not listed get null.
        /// </summary>
        string __GetABReadPersistentPath()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.WindowsPlayer:
                // Editor runs share the player's folder name, so both use the same layout.
                case RuntimePlatform.WindowsEditor:
                    return Application.persistentDataPath + "/Windows/";
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                    return Application.persistentDataPath + "/OSX/";
                case RuntimePlatform.IPhonePlayer:
                    return Application.persistentDataPath + "/IOS/";
                case RuntimePlatform.Android:
                    return Application.persistentDataPath + "/Android/";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Produces the same strings as __GetABReadPersistentPath for every listed platform.
        /// </summary>
        string __GetWritePersistentABPath()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                    return Application.persistentDataPath + "/Windows/";
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                    return Application.persistentDataPath + "/OSX/";
                case RuntimePlatform.IPhonePlayer:
                    return Application.persistentDataPath + "/IOS/";
                case RuntimePlatform.Android:
                    return Application.persistentDataPath + "/Android/";
                default:
                    return null;
            }
        }
        string __GetReadPersistentABPath()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                    return Application.persistentDataPath + "/Windows/";
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                    return "file://" + Application.persistentDataPath + "/OSX/";
                case RuntimePlatform.IPhonePlayer:
                    return "file://" + Application.persistentDataPath + "/IOS/";
                case RuntimePlatform.Android:
                    return "file:///" + Application.persistentDataPath + "/Android/";
                default:
                    return null;
            }
        }

        string __GetReadStreamingABPath()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                    // Windows gets a plain path with no scheme.
                    return Application.streamingAssetsPath + "/Windows/";
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                    return "file://" + Application.streamingAssetsPath + "/OSX/";
                case RuntimePlatform.IPhonePlayer:
                    return "file://" + Application.streamingAssetsPath + "/IOS/";
                case RuntimePlatform.Android:
                    return Application.streamingAssetsPath + "/Android/";
                default:
                    return null;
            }
        }
        /// <summary>
        /// Same as the streaming path above but without the platform subfolder.
        /// </summary>
        string __GetReadStreamingBasePath()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                    return Application.streamingAssetsPath + "/";
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.IPhonePlayer:
                    return "file://" + Application.streamingAssetsPath + "/";
                case RuntimePlatform.Android:
                    return Application.streamingAssetsPath + "/";
                default:
                    return null;
            }
        }


        void __SwitchObj(GameObject obj, bool bo)
        {
            // Null objects are ignored, and SetActive is skipped when activeSelf already equals
            // bo.
            if (obj != null && obj.activeSelf != bo)
            {
                obj.SetActive(bo);
            }
        }
        #endregion

        #region 单例
        /// <summary>
        /// Private constructor, so the only instance comes from Instance.
        /// </summary>
        ToolsManager()
        {
        }
        /// <summary>
        /// 实例
        /// </summary>
        static ToolsManager instance;
        public static ToolsManager Instance
        {
            get
            {
                // Created on first access; later reads return the same object, along with its Com
                // and handlers.
                if (instance == null)
                {
                    instance = new ToolsManager();
                }
                return instance;
            }
        }
        #endregion
    }
}
