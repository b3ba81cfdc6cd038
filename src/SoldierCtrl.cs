/*
 * Routes a soldier's trigger and collision contacts to MainManager: cheng gates copy the soldier,
 * a death area kills it, and touching an enemy starts a fight.
 */
using RENTAREL;
using UnityEngine;

public class SoldierCtrl : MonoBehaviour
{   
    private void OnTriggerEnter(Collider other) {
        // The number passed is one less than the digit in the tag, from 1 for cheng2 up to 6 for
        // cheng7.
        if (other.tag == "cheng2") {
            MainManager.Instance.CopySoldier(gameObject, other.gameObject, 1);
        } else if (other.tag == "cheng3") {
            MainManager.Instance.CopySoldier(gameObject, other.gameObject, 2);            
        } else if (other.tag == "cheng4") {
            MainManager.Instance.CopySoldier(gameObject, other.gameObject, 3);
        } else if (other.tag == "cheng5") {
            MainManager.Instance.CopySoldier(gameObject, other.gameObject, 4);
        } else if (other.tag == "cheng6") {
            MainManager.Instance.CopySoldier(gameObject, other.gameObject, 5);
        } else if (other.tag == "cheng7") {
            MainManager.Instance.CopySoldier(gameObject, other.gameObject, 6);
        } else if (other.tag == "deathArea") {
            MainManager.Instance.SoldierDie(gameObject);
        }
    }

    private void OnCollisionEnter(Collision collision) {
        if (collision.transform.tag == "enemy") {
            MainManager.Instance.SoldierPKEnemy(gameObject, collision.gameObject);
        }
    }
}
