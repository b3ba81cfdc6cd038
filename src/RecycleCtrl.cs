/*
 * Sends its object back to the ObjPool pool DelayTime seconds after each enable, restarting the
 * timer when the object is reused.
 */
using UnityEngine;

public class RecycleCtrl : MonoBehaviour
{
	public float DelayTime=2;
    void OnEnable()
    {
        CancelInvoke();
        Invoke("Recycle", DelayTime);
    }
    void Recycle()
    {
        PathologicalGames.PoolManager.Pools["ObjPool"].Despawn(transform);
    }
    void OnDisable()
    {
        CancelInvoke();
    }
}
