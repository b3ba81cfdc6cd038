/*
 * A block pushed along z in a tug of war between the soldiers and enemies inside its trigger. The
 * trigger callbacks maintain the two lists of occupants. Every 0.3 s, Update turns those lists
 * into a net strength, displays it, and moves the block forward or backward at a speed scaled by
 * that strength. Once its z passes Max_Z or Min_Z, the block sinks and its parent object is
 * destroyed.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RENTAREL;
public class MoveCubeCtrl : MonoBehaviour
{
    public int Max_Z = -100;
    public int Min_Z = -180;
    [HideInInspector]
    public Text txtPeople;
    /// <summary>
    /// Starts above the 0.3 s period, so the first count happens on the first runtime frame.
    /// </summary>
    float timer = 5;
    [HideInInspector]
    public List<GameObject> soldierList;
    [HideInInspector]
    public List<GameObject> enemyList;
    int num;//大于0显示移动方块，小于0显示
    int soldierHp;
    int enemyHp;
    bool isMove;
    float speed;
    

    void Start()
    {
        soldierHp = enemyHp = 0;
        soldierList = new List<GameObject>();
        enemyList = new List<GameObject>();
        isMove = true;
        speed = 0;
    }
    void Update()
    {
        if (transform.position.z >= Max_Z) {
            DesCube();
        }
        if (transform.position.z <= Min_Z) {
            DesCube();
        }
        if (MainManager.Instance.State == GameState.Runtime) {
            if (isMove) {
                if (timer >= 0.3f) {
                    soldierHp = enemyHp = 0;
                    timer = 0;
                    for (int i = 0; i < soldierList.Count; i++) {
                        // A soldier adds its HP only while its z speed is at most 16; each enemy
                        // whose z speed is no lower than -16 counts as one.
                        if (soldierList[i].GetComponent<Rigidbody>().velocity.z <= 16) {
                            soldierHp += MainManager.Instance.GetSoldierHP(soldierList[i]);
                        }
                    }

                    for (int i = 0; i < enemyList.Count; i++) {
                        if (enemyList[i].GetComponent<Rigidbody>().velocity.z >= -16) {
                            enemyHp += 1;
                        }
                    }

                    num = soldierHp - enemyHp;
                    txtPeople.text = num+"";
                    
                } else {
                    timer += Time.deltaTime;
                }

                // When the net is exactly zero, neither branch runs and the block keeps its
                // previous speed.
                if (num > 0) {
                    transform.GetChild(0).gameObject.SetActive(true);
                    transform.GetChild(1).gameObject.SetActive(false);
                    // Example: a net of 5 gives 5 × 0.8 + 3 = 7 units per second; a net of 10
                    // would give 11 and is capped at 10.
                    speed = num * 0.8f + 3;
                    if (speed > 10) {
                        speed = 10;
                    }
                } else if (num < 0) {
                    transform.GetChild(1).gameObject.SetActive(true);
                    transform.GetChild(0).gameObject.SetActive(false);
                    speed = num * 0.8f - 3;
                    if (speed < -10) {
                        speed = -10;
                    }
                }                
                transform.Translate(Vector3.forward*speed*Time.deltaTime);
                return;
            }
            txtPeople.text = "";
        }
    }

    void DesCube() {
        isMove = false;
        // Sinks the block over one second, then destroys its parent, which takes the block with
        // it.
        transform.DOMoveY(-5, 1).OnComplete(()=> {
            Destroy(transform.parent.gameObject);
        });
    }


    private void OnTriggerEnter(Collider other) {
        if (other.tag == "soldier") {
            soldierList.Add(other.gameObject);            
            return;
        }
        if (other.tag == "enemy") {
            enemyList.Add(other.gameObject);
        }
    }

    private void OnTriggerExit(Collider other) {
        if (other.tag == "soldier") {
            soldierList.Remove(other.gameObject);
            return;
        }
        if (other.tag == "enemy") {
            enemyList.Remove(other.gameObject);
        }
    }
}
