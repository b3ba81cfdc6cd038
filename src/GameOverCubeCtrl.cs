/*
 * Fails the game as soon as any object tagged enemy enters this trigger.
 */
using UnityEngine;
using RENTAREL;
public class GameOverCubeCtrl : MonoBehaviour
{

    private void OnTriggerEnter(Collider other) {
        if (other.tag == "enemy") {
            MainManager.Instance.GameFail();
        }
    }
}
