/*
 * Button handlers that log each call and open ads through the Android bridge; OpenExpress first
 * turns the adBox rectangle into position and size in thousandths of the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using RENTAREL;
using DG.Tweening;
public class UIHandle : MonoBehaviour {
    public Text txt;
    public Transform adBox;
    private int percentWidth;
    private int percentHeight;
    private int percentLeft;
    private int percentTop;
    public void CallBanner() {
        LogMag.Log("调用CallBanner");
        AndroidInvoke.WelvaBex.OpenAdBanner();
    }
    public void CallNativeBanner()
    {
        LogMag.Log("调用CallNativeBanner");
        AndroidInvoke.WelvaBex.OpenAdNativeBanner(100);
    }
    public void CallInters() {
        LogMag.Log("调用CallInters");
        AndroidInvoke.WelvaBex.OpenAdInters();
    }
    public void CallNativeInters()
    {
        LogMag.Log("调用CallNativeInters");
        AndroidInvoke.WelvaBex.OpenAdNativeInters();
    }
    public void OpenAD() {
        LogMag.Log("调用OpenAD");
        AndroidInvoke.WelvaBex.OpenAd(Callback);
    }
    public void OpenExpress()
    {
        LogMag.Log("调用OpenExpress");
        __Calculation();
        // Arguments go in top, left, width, height order, with no callback.
        AndroidInvoke.WelvaBex.OpenAdExpress(percentTop, percentLeft, percentWidth, percentHeight,null);
    }
    public void Callback() {
    }
    void __Calculation() {

        RectTransform rectTransform = adBox.GetComponent<RectTransform>();
        // Treats the screen as 2248 reference units tall, with the width scaled by the screen's
        // aspect ratio.
        float height = 2248;
        float width = height / Screen.height * Screen.width;

        percentWidth = (int)(rectTransform.sizeDelta.x / width * 1000);
        percentHeight = (int)(rectTransform.sizeDelta.y / height * 1000);
        // localPosition is measured from the centre, so half the screen is added and half the box
        // removed, and the int casts truncate; on 1080x2160 a 562x200 box at (0,0) gives width
        // 500, height 88, left 250, top 455.
        percentLeft = (int)((width / 2 + adBox.localPosition.x - rectTransform.sizeDelta.x / 2) / width * 1000);
        percentTop = (int)((height / 2 - adBox.localPosition.y - rectTransform.sizeDelta.y / 2) / height * 1000);

    }
}
