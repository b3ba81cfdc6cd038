/*
 * Holds shared game constants as a singleton: a mode id, ad slot keys, a list of tip texts, and a
 * helper that turns seconds into a clock string.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using RENTAREL;

public class Const : Singleton<Const>
{
    public string modeId="DWSJ";
    public List<string> AdList = new List<string>() {"banner","pdxr_chapin","pdxr_video","express" };
    public List<string> tipList = new List<string>() { "次数不足！", "暂无金币可领取", "回答错误", "解锁新激光！", "获得金币", "获得十倍金币", "获得双倍奖励", "正在进行中", "请先选择数字", "未达到提现条件", "寻宝次数+1", "已达到满级", "爱心不足，请补充爱心" };

    /// <summary>
    /// Splits seconds into minutes and remainder and pads each below 10 with a zero, so 125 gives
    /// "02:05"; minutes are not capped, so 6000 gives "100:00".
    /// </summary>
    public string StringForTime(int inputTime)
    {
        int m = inputTime / 60;
        int s = inputTime % 60;
        string mText = m<10? "0"+ m: m.ToString();
        string sText = s<10? "0"+ s: s.ToString();
        return mText + ":" + sText;
    }


    protected override void Init()
    {

    }
    protected override void UnInit()
    {
 
    }
}
