/*
 * Hides its object 0.8 seconds after each enable; disabling it earlier cancels the pending hide.
 */
using UnityEngine;

public class LianJiCtrl : MonoBehaviour
{
    void OnEnable()
    {
        Invoke("YinCang", 0.8f);
    }
    void YinCang()
    {
        gameObject.SetActive(false);
    }

    void OnDisable()
    {
        CancelInvoke();
    }
}
