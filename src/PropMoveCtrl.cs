/*
 * Animates a prop in the mode set by moveType. Rotate swings it about the y axis between +angle
 * and -angle. move slides it along x between left_X and right_X, pausing at each end. rotate spins
 * it without stopping.
 */
using RENTAREL;
using UnityEngine;

public class PropMoveCtrl : MonoBehaviour
{
    public MoveType moveType;
    [Range(30, 89)]
    public int angle = 60;//角度
    public float rotateSpeed = 60;
    public int moveSpeed = 3;
    float rotate_Speed;
    public float right_X;
    public float left_X;
    int move_Speed;
    bool isChuLi;
    void Start()
    {
        rotate_Speed = rotateSpeed;
        move_Speed = moveSpeed;
    }

    void Update()
    {
        if (moveType == MoveType.Rotate) {
            if (rotateSpeed > 0f) {
                // eulerAngles.y reads from 0 to 360. With angle 60, a value from 60 to 90 means
                // the prop has passed +60, and any value above 90 up to 300 means it has passed
                // -60. Each case sets the turn back toward the middle, whatever the sign of
                // rotateSpeed.
                if (transform.rotation.eulerAngles.y >= angle && transform.rotation.eulerAngles.y <= 90) {
                    rotate_Speed = rotateSpeed * -1f;
                } else {
                    if (transform.rotation.eulerAngles.y <= (360 - angle) && transform.rotation.eulerAngles.y > 90) {
                        rotate_Speed = rotateSpeed;
                    }
                }
            } else {
                if (transform.rotation.eulerAngles.y >= angle && transform.rotation.eulerAngles.y <= 90) {
                    rotate_Speed = rotateSpeed;
                } else {
                    if (transform.rotation.eulerAngles.y <= (360 - angle) && transform.rotation.eulerAngles.y > 90) {
                        rotate_Speed = rotateSpeed * -1f;
                    }
                }
            }

            transform.Rotate(Vector3.up, Time.deltaTime * rotate_Speed);
        } else if (moveType == MoveType.move) {
            // isChuLi blocks new bound checks for 2 s after one fires, giving the prop time to
            // leave the bound before it is tested again.
            if (!isChuLi) {
                if (moveSpeed > 0) {
                    if (transform.position.x >= right_X) {
                        JingZhi(moveSpeed * -1);
                    } else if (transform.position.x <= left_X) {
                        JingZhi(moveSpeed);
                    }
                } else {
                    if (transform.position.x >= right_X) {
                        JingZhi(moveSpeed);
                    } else if (transform.position.x <= left_X) {
                        JingZhi(moveSpeed * -1);
                    }
                }
            }
            transform.Translate(Vector3.right * Time.deltaTime * move_Speed);
        } else if (moveType == MoveType.rotate) {
            transform.Rotate(Vector3.up, Time.deltaTime * rotate_Speed);
        }
    }

    /// <summary>
    /// Stops the prop and restarts it after 0.5 s at the given speed, whose sign the caller picks
    /// to point away from the bound that was reached.
    /// </summary>
    void JingZhi(int speed) {
        isChuLi = true;
        move_Speed = 0;
        ToolsManager.Instance.DelayCall(0.5f, () => {
            move_Speed = speed;
        });
        ToolsManager.Instance.DelayCall(2, () => {
            isChuLi = false;
        });
    }
}
