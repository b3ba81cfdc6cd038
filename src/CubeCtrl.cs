/*
 * A breakable wall block that trades hit points with each soldier that strikes it; when a gun wall
 * type breaks, it raises the gun level.
 */
using UnityEngine;
using UnityEngine.UI;
using RENTAREL;

public class CubeCtrl : MonoBehaviour
{

    public int HP=20;
    public CubeType cubeType;
    public Text textHp;

    void Start() {
        textHp.text = HP + "";
    }

    private void OnCollisionEnter(Collision collision) {
        if (collision.transform.tag == "soldier") {
            int hp = MainManager.Instance.GetSoldierHP(collision.gameObject);
            if (hp <= 0) {
                return;
            }            
            // Example: with HP 20, a soldier with 25 takes 20 damage and HP drops to -5, which is
            // clamped to 0 and destroys the block; a soldier with 20 or less dies outright.
            if (HP >= hp) {
                MainManager.Instance.SoldierDie(collision.gameObject);
                HP -= hp;
            } else {
                MainManager.Instance.SoldierBeAttack(collision.gameObject, HP);
                HP -= hp;
            }

            if (HP <= 0) {
                HP = 0;
                if (cubeType != CubeType.nomalWall) {
                    if (cubeType == CubeType.doubleGunWall) {
                        MainManager.Instance.ChangeGunLv(2);
                    }
                    if (cubeType == CubeType.threeGunWall) {
                        MainManager.Instance.ChangeGunLv(3);
                    }                   
                }
                Destroy(gameObject);
            }

            textHp.text = HP + "";
        }      
    }
}
