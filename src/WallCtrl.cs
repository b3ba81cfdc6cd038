/*
 * Gives its object a trigger-enter handler whose body is empty.
 */
using UnityEngine;

public class WallCtrl : MonoBehaviour
{
    int soliderAllHp;
    int enemyCountAllHp;    
    private void OnTriggerEnter(Collider other) {
    }
}
