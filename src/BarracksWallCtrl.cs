/*
 * For soldiers staying in this wall's trigger, picks the nearest remaining child barracks and
 * sends it to them as their target. It declares victory once every barracks has been reported
 * destroyed. Start fills AllBarracksList from the direct children, and ReduceBarracks removes each
 * one as it falls. One timer is shared by all soldiers in the trigger, so retargeting is throttled
 * for the whole wall, not per soldier.
 */
using System.Collections.Generic;
using UnityEngine;
using RENTAREL;
public class BarracksWallCtrl : MonoBehaviour {
    public List<GameObject> AllBarracksList;    
    /// <summary>
    /// Starts above the 0.5 s threshold, so the first soldier that stays in the trigger is targeted
    /// at once.
    /// </summary>
    float timer = 5;
    float dist;
    Transform target;
    void Start() {
        for (int i = 0; i < transform.childCount; i++) {            
            AllBarracksList.Add(transform.GetChild(i).gameObject);
        }
    }

    public void ReduceBarracks(GameObject barracks) {
        if (MainManager.Instance.State == GameState.Wait) {
            return;
        }
        AllBarracksList.Remove(barracks);
        if (AllBarracksList.Count == 0) {
            print("兵营摧毁 游戏胜利");
            MainManager.Instance.GamePass();  
        }
    }

    private void OnTriggerStay(Collider other) {
        if (other.tag == "soldier") {
            if (timer >= 0.5f) {
                if (AllBarracksList.Count == 1) {
                    target = AllBarracksList[0].transform;
                } else if (AllBarracksList.Count > 1) {
                    // The comparison uses <=, so on a tie the later barracks in the list wins; a
                    // barracks farther than 5000 units is never chosen.
                    dist = 5000;                    
                    for (int i = 0; i < AllBarracksList.Count; i++) {
                        if (Vector3.Distance(AllBarracksList[i].transform.position, other.transform.position) <= dist) {
                            dist = Vector3.Distance(AllBarracksList[i].transform.position, other.transform.position);
                            target = AllBarracksList[i].transform;
                        }
                    }
                }                 
                MainManager.Instance.SoldierSetTarget(other.gameObject, target);
                timer = 0;
            } else {
                timer += Time.deltaTime;
            }
        }
    }
}
