/*
 * Drives the scene's main camera, captured once in the constructor, by moving it instantly, easing
 * it a fraction per call, or animating it with paired DOTween move and rotate tweens. The
 * m_isMoveing flag is set when a tween pair starts and is cleared by the move's OnComplete or by
 * the Mandatory setters and SetDefault. While it is set, SetCameraPos and further animated moves
 * do nothing. The Mandatory setters and SetDefault kill the stored tweens before writing the
 * transform, so a running animation cannot overwrite their values. Field-of-view tweens are not
 * stored and not gated by the flag.
 */
using UnityEngine;
using DG.Tweening;
namespace RENTAREL
{
    public class CameraHandle
    {
        /// <summary>
        /// Read from Camera.main only in the constructor, so a camera that becomes main later is
        /// not followed; it stays null if no main camera existed then.
        /// </summary>
        private Camera m_camMain;

        /// <summary>
        /// 相机是否动画完成
        /// </summary>
        private bool m_isMoveing;
        public CameraHandle()
        {
            m_camMain = Camera.main;
            m_v3TargetPos = new Vector3(0, 10, 0);

        }
        private MainMono Com;

        /// <summary>
        /// Holds the last move tween; it is nulled only by the Mandatory setters and SetDefault,
        /// not when the tween completes, so a non-null value does not mean a move is running.
        /// </summary>
        private Tweener tweener;

        /// <summary>
        /// Rotation tween started together with each move, and killed together with it.
        /// </summary>
        private Tweener rotaTweener;

        public void SetDefault()
        {
            __SetDefault();
        }

        public void SetCameraPos(Vector3 pos)
        {
            __SetCamera(pos);
        }
        public void SetMandatoryCamera(Vector3 pos)
        {
            __SetMandatoryCamera(pos);
        }

        public void SetMandatoryCameraRota(Vector3 pos)
        {
            __SetMandatoryCameraRota(pos);
        }

        public void SetMandatoryCameraLocalPos(Vector3 pos)
        {
            __SetMandatoryCameraLocalPos(pos);
        }

        /// <summary>
        /// Passes Vector3.zero as the rotation, so the camera also turns back to Euler (0,0,0) over
        /// the same time.
        /// </summary>
        public void AnimSetToPos(Vector3 pos, float time, System.Action callback = null)
        {
            __AnimSetToPos(pos, time, Vector3.zero, callback);

        }

        public void AnimSetToPos(Vector3 pos, float time, Vector3 rota, System.Action callback = null)
        {
            __AnimSetToPos(pos, time, rota, callback);

        }
        /// <summary>
        /// Moves 5% of the remaining distance per call: from x 0 toward 10, one call reaches 0.5
        /// and the next 0.975, so it must be called repeatedly, for example every frame, to settle.
        /// </summary>
        public void AnimSetToPos2(Vector3 pos)
        {
            __AnimSetToPos2(pos);
        }


        public void SetCom(MainMono com)
        {
            Com = com;
        }
        public void RemoveAtAll()
        {
            __RemoveAtAll();
        }

        public void SetFieldOfView(float view, float time)
        {
            __SetFieldOfView(view, time);
        }

        public void SetCameraBgColor(Color col)
        {
            __SetCameraBgColor(col);
        }

        public void FixedUpdate()
        {
            __FixedUpdate();

        }


        public Vector3 GetCameraPos()
        {
            return __GetCameraPos();

        }
        #region 私有逻辑
        private Vector3 m_v3TargetPos;//单位目标位置


        private void __FixedUpdate()
        {
        }

        private void __SetCamera(Vector3 pos)
        {
            // Does nothing while a tween runs, so the request is dropped rather than queued.
            if (!m_isMoveing)
            {
                float distance = Vector3.Distance(m_camMain.transform.position, pos);
                // Short hops snap instead of animating: from (0,0,-10) to (0,0,-9.8) the distance
                // is 0.2 and the camera jumps there; to (0,0,-9) it is 1, so a 0.2 s tween starts,
                // which also rotates to Euler zero.
                if (distance < 0.3f)
                {
                    m_camMain.transform.position = pos;

                    return;
                }
                AnimSetToPos(pos, 0.2f);
            }
        }

        private void __SetMandatoryCamera(Vector3 pos)
        {
            // Killing the move and rotation tweens stops the move's OnComplete from firing later, so the
            // callback is skipped and the flag is reset by hand below.
            if (tweener != null)
            {
                tweener.Kill();
                rotaTweener.Kill();
                tweener = null;
            }
            m_isMoveing = false;
            m_camMain.transform.position = pos;
        }

        /// <summary>
        /// Only rotation is set; position stays wherever the killed tween left it.
        /// </summary>
        private void __SetMandatoryCameraRota(Vector3 rota)
        {
            if (tweener != null)
            {
                tweener.Kill();
                rotaTweener.Kill();
                tweener = null;
            }
            m_isMoveing = false;
            m_camMain.transform.rotation = Quaternion.Euler(rota);
        }

        private void __SetMandatoryCameraLocalPos(Vector3 pos)
        {
            if (tweener != null)
            {
                tweener.Kill();
                rotaTweener.Kill();
                tweener = null;
            }
            m_isMoveing = false;
            // Sets the position relative to the camera's parent, not world space.
            m_camMain.transform.localPosition = pos;

        }


        private void __SetDefault()
        {
            // Resets position and rotation directly, killing a running move first so it cannot
            // keep moving the camera afterwards.
            if (tweener != null)
            {
                tweener.Kill();
                rotaTweener.Kill();
                tweener = null;
            }
            m_isMoveing = false;
            // Default pose is (0,0,-10) facing along +Z with no rotation.
            m_camMain.transform.position = new Vector3(0, 0, -10);
            m_camMain.transform.rotation = Quaternion.Euler(Vector3.zero);
        }


        private void __AnimSetToPos(Vector3 pos, float time, Vector3 rota, System.Action callback = null)
        {
            DoTweenMove(pos, rota, time, callback);

        }

        private void __AnimSetToPos2(Vector3 pos)
        {
            m_v3TargetPos = pos;
            m_camMain.transform.position = Vector3.Lerp(m_camMain.transform.position, pos, 0.05f);
        }

        private void __AnimSetToPos3(Vector3 pos)
        {
            m_v3TargetPos = pos;
            m_camMain.transform.position = Vector3.Lerp(m_camMain.transform.position, pos, 0.005f);
        }

        /// <summary>
        /// Ignored entirely while a move is running, so a second animated call neither queues nor
        /// retargets. Both tweens are kept, so the Mandatory setters and SetDefault can kill them.
        /// </summary>
        private void DoTweenMove(Vector3 pos, Vector3 rota, float time, System.Action callback = null)
        {
            if (!m_isMoveing)
            {
                m_isMoveing = true;
                // The flag is cleared before the callback runs, so the callback may start another
                // animated move.
                tweener = m_camMain.transform.DOMove(pos, time).OnComplete(() =>
                {
                    m_isMoveing = false;
                    if (callback != null)
                    {

                        callback();
                    }
                });
                rotaTweener = m_camMain.transform.DORotate(rota, time);



            }
        }

        private void __SetFieldOfView(float view, float time)
        {
            // Start is captured by both tween lambdas, so the getter always returns the last value
            // written by the setter.
            float Start = m_camMain.fieldOfView;
            // An exact match skips the tween and the completion write entirely.
            if (Start == view)
            {
                return;
            }
            DOTween.To(() => Start, v =>
            {
                Start = v;
                m_camMain.fieldOfView = v;
            }, view, time).OnComplete(() =>
            {
                // Writes the exact target at the end so the final field of view matches view
                // precisely.
                m_camMain.fieldOfView = view;
            });
        }
        /// <summary>
        /// guan is 1-based: guan 1 picks defaultHouseBgColor[0]. Nothing changes until SetCom has
        /// supplied a MainMono with that array.
        /// </summary>
        private void __SetCameraBgColor(int guan)
        {
            if (m_camMain != null && Com != null && Com.defaultHouseBgColor != null && Com.defaultHouseBgColor.Length >= guan)
            {
                m_camMain.backgroundColor = Com.defaultHouseBgColor[guan - 1];
            }
        }

        private void __SetCameraBgColor(Color col)
        {
            if (m_camMain)
            {
                m_camMain.backgroundColor = col;
            }
        }

        private Vector3 __GetCameraPos()
        {
            // Uses Unity's object truthiness, so a destroyed camera also yields Vector3.zero.
            if (m_camMain)
            {
                return m_camMain.transform.position;
            }

            return Vector3.zero;
        }
        private void __RemoveAtAll()
        {
        }
        #endregion
    }
}
