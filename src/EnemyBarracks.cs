/*
 * An enemy barracks that spawns waves of enemies in a loop once the game enters the runtime state,
 * and takes damage from soldiers that reach it. Update starts the CreateEnemy coroutine a single
 * time. Each cycle plays the spawn animation and places a random number of enemies around the
 * barracks under EnemyParent. BeAttack lowers Hp, adds to the score, shows rubble below 30 percent
 * and reports the barracks' removal to the parent BarracksWallCtrl.
 */
using RENTAREL;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class EnemyBarracks : MonoBehaviour {
    public int Hp;    //兵营血量池
    public float TimeInterval = 6;
    public int EnemyCount_Min;
    public int EnemyCount_Max;
    private int maxHp;
    public Text txtHp;
    float timer;
    BarracksWallCtrl barracksWall;
    Transform EnemyParent;
    bool isStart;     //是否已经生成士兵
    Animator animator;         //动画机
    Quaternion back = Quaternion.Euler(new Vector3(0, 180, 0)); //旋转180度
    GameObject suiShiTX;   //碎石特效
    GameData gameData;
    void Start() {
        gameData = MainManager.Instance.GetGameData();
        barracksWall = GetComponentInParent<BarracksWallCtrl>();
        EnemyParent = GameObject.Find("EnemyParent").transform;

        isStart = false;
        animator = GetComponentInChildren<Animator>();
        // The rubble effect is found by child index, so it must stay the second child of the
        // barracks.
        suiShiTX = transform.GetChild(1).gameObject;
        // maxHp keeps the inspector value, so the 30 percent rubble threshold is measured against
        // the starting pool.
        maxHp = Hp;
    }

    private void Update() {
        if (MainManager.Instance.State == GameState.Runtime) {
            if (!isStart) {
                isStart = true;
                StartCoroutine("CreateEnemy");
            }
        }
    }
    /// <summary>
    /// 生成敌人
    /// </summary>
    /// <returns></returns>
    IEnumerator CreateEnemy() {
        print("开始造兵携程");
        yield return new WaitForSeconds(3);
        while (true) {
            // Outside runtime no enemies spawn, but the loop keeps waiting and checking, so
            // spawning resumes when the state returns.
            if (MainManager.Instance.State == GameState.Runtime) {
                animator.SetTrigger("chuBing");
                yield return new WaitForSeconds(0.2f);
                int count = 0;
                // Past level 30 both bounds are multiplied by 1.6 and truncated: with Min 5 and
                // Max 9 the result is 8 to 15 instead of 5 to 9, because the integer Random.Range
                // excludes its upper bound.
                if (gameData.currentLV > 30) {
                    count = Random.Range((int)(EnemyCount_Min * 1.6f), (int)((EnemyCount_Max + 1) * 1.6f));
                } else {
                    count = Random.Range(EnemyCount_Min, EnemyCount_Max + 1);
                }
                
                if (count <= 10) {
                    for (int i = 0; i < count; i++) {
                        MainManager.Instance.CreateEnemy(ToolsManager.Instance.GetSectorPoint(transform.position, 30, 250, 290), back, EnemyParent, 1);//在兵营的扇形范围内产生
                    }
                } else {
                    // Counts above ten spawn in groups of ten, half a second apart, followed by
                    // the remainder: 23 gives two groups of ten and then 3.
                    int boNum = count / 10;
                    for (int i = 0; i < boNum; i++) {
                        for (int j = 0; j < 10; j++) {
                            MainManager.Instance.CreateEnemy(ToolsManager.Instance.GetSectorPoint(transform.position, 30, 250, 290), back, EnemyParent, 1);//在兵营的扇形范围内产生
                        }
                        yield return new WaitForSeconds(0.5f);
                    }
                    for (int i = 0; i < count % 10; i++) {
                        MainManager.Instance.CreateEnemy(ToolsManager.Instance.GetSectorPoint(transform.position, 30, 250, 290), back, EnemyParent, 1);//在兵营的扇形范围内产生
                    }
                }                
            }
            // Subtracting the 0.2 s animation wait keeps each cycle near TimeInterval, plus any
            // half-second group pauses.
            yield return new WaitForSeconds(TimeInterval - 0.2f);
        }
    }
    /// <summary>
    /// 兵营被攻击
    /// </summary>
    /// <param name="value"></param>
    public void BeAttack(int value) {
        // At zero the barracks is hidden and removed from the wall, and the last one removed wins
        // the game. The damage dealt is added to the score; a killing blow counts only the Hp left.
        Hp -= value;
        // The text is set before the clamp, so a killing blow writes a negative number just before
        // the object is hidden.
        txtHp.text = Hp+"";
        if (Hp <= 0) {
            MainManager.Instance.AddScore(value + Hp);
            Hp = 0;
            gameObject.SetActive(false);
            barracksWall.ReduceBarracks(gameObject);
        } else {
            MainManager.Instance.AddScore(value);
        }
        if (Hp <= maxHp * 0.3f) {
            suiShiTX.SetActive(true);
        }
    }

    private void OnTriggerEnter(Collider other) {
        if (other.tag == "soldier") {
            MainManager.Instance.SoldierIntoBarracks(other.gameObject, gameObject);
            animator.SetTrigger("beAttack");
        }
    }
}
