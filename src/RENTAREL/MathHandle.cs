/*
 * Holds geometry and parsing helpers that ToolsManager forwards to: segment intersection in the XY
 * plane (and in XZ by swapping y and z), rotation about the origin, random points in a circle or
 * sector around a position, world-to-panel projection, lenient string-to-number parsing and a
 * ray-casting point-in-polygon test. Each public method hands its arguments to a private
 * double-underscore twin that does the work. SetCom must run before Init, because Init reads the
 * CanvasScaler on Com.m_tranCanvas to fill PanelReferenceResolution. Random angles come from a
 * System.Random seeded with 1000, while random radii come from UnityEngine.Random.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace RENTAREL
{

    public class MathHandle
    {
        /// <summary>
        /// The fixed seed 1000 means each new MathHandle produces the same sequence of angles for
        /// GetCirclePoint and GetSectorPoint; the radii use UnityEngine.Random and vary
        /// independently of it.
        /// </summary>
        System.Random random = new System.Random(1000);
        private MainMono Com;
        private CanvasScaler canvasScaler;
        /// <summary>
        /// Zero until Init runs; after that it holds the canvas reference height paired with a
        /// width scaled to the current screen aspect.
        /// </summary>
        public Vector2 PanelReferenceResolution;
        public MathHandle()
        {

        }
        public void Init()
        {
            __Init();
        }
        public void RemoveAtAll()
        {
            __RemoveAtAll();
        }
        public void SetCom(MainMono com)
        {
            Com = com;
        }
        /// <summary>
        /// XZ平面求交点
        /// </summary>
        /// <param name="lineAStart"></param>
        /// <param name="lineAEnd"></param>
        /// <param name="lineBStart"></param>
        /// <param name="lineBEnd"></param>
        /// <returns></returns>
        public Vector3 GetIntersectionXZ(Vector3 lineAStart, Vector3 lineAEnd, Vector3 lineBStart, Vector3 lineBEnd)
        {
            // Swapping y and z on the way in lets the XY routine work on x and z. Its result comes
            // back as (x, y, 0), and the second swap turns that into (x, 0, z), so the returned
            // point always has y = 0; Vector3.zero is returned unchanged.
            return __SwitchYZ(__GetIntersection(__SwitchYZ(lineAStart), __SwitchYZ(lineAEnd), __SwitchYZ(lineBStart), __SwitchYZ(lineBEnd)));
        }
        /// <summary>
        /// xy平面求交点
        /// </summary>
        /// <param name="lineAStart"></param>
        /// <param name="lineAEnd"></param>
        /// <param name="lineBStart"></param>
        /// <param name="lineBEnd"></param>
        /// <returns></returns>
        public Vector3 GetIntersectionXY(Vector3 lineAStart, Vector3 lineAEnd, Vector3 lineBStart, Vector3 lineBEnd)
        {
            // Only x and y of the inputs are read; their z values are ignored and the result has z
            // = 0.
            return __GetIntersection(lineAStart, lineAEnd, lineBStart, lineBEnd);
        }
        /// <summary>
        /// 前层某一角度绕中心点旋转
        /// </summary>
        /// <param name="angle"></param>
        /// <param name="v3"></param>
        /// <returns></returns>
        public Vector3 RotaFormCenterXY(float angle, Vector3 v3)
        {
            return __RotaFormCenterXY(angle, v3);
        }
        public Vector3 RotaFormCenterXZ(float angle, Vector3 v3)
        {
            return __RotaFormCenterXZ(angle, v3);
        }
        public Vector2 RotaFormCenterXY(float angle, Vector2 v2)
        {
            return __RotaFormCenterXY(angle, v2);
        }
        public Vector3 Pos3D2Panel(Vector3 pos3d)
        {
            return __Pos3D2Panel(pos3d);
        }
        public int Str2Int(string str)
        {
            return __Str2Int(str);
        }
        public float Str2Float(string str)
        {
            return __Str2Float(str);
        }
        public bool IsInSidePloy(List<Vector2> points, Vector2 chkP)
        {
            return __IsInSidePloy(points, chkP);
        }
        /// <summary>
        /// 随机圆内点位（覆盖面积会小一些）
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public Vector3 GetCirclePoint(Vector3 pos, float m_Radius)
        {
            return __GetCirclePoint(pos, m_Radius);
        }
        /// <summary>
        /// 随机扇形内点位
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public Vector3 GetSectorPoint(Vector3 pos, float m_Radius, int angleMin, int angleMax)
        {
            // The radius is drawn from 20 to m_Radius, which keeps points at least 20 units out
            // when m_Radius is above 20; a smaller m_Radius puts them at m_Radius.
            return __GetSectorPoint(pos, m_Radius, angleMin, angleMax);
        }

        private void __Init()
        {
            // Com must already be set through SetCom, and the canvas transform is expected to
            // carry a CanvasScaler.
            canvasScaler = Com.m_tranCanvas.GetComponent<CanvasScaler>();
            // Height is matched and width follows the device aspect: with reference height 1080
            // and a 1280x720 screen, factor is 1.5, so the panel width becomes 1920.
            float factor = canvasScaler.referenceResolution.y / Screen.height;
            PanelReferenceResolution = new Vector2(factor * Screen.width, canvasScaler.referenceResolution.y);

        }
        private void __RemoveAtAll()
        {

        }
        private Vector3 __SwitchYZ(Vector3 v3)
        {
            // The swap is its own inverse, which is why GetIntersectionXZ applies it both before
            // and after the XY routine.
            return new Vector3(v3.x, v3.z, v3.y);
        }
        /// <summary>
        /// 返回某个点附近的随机点位
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        private Vector3 __GetCirclePoint(Vector3 pos, float m_Radius)
        {
            // The angle covers the whole turn, 0 to 2π radians.
            float angle = (float)__GetRandomValue(0, Mathf.PI * 2);
            // The radius is uniform in [0, m_Radius] rather than weighted by area, so points crowd
            // toward pos. With m_Radius 10, angle π/2 and a drawn radius of 4, the offset is (0,
            // 0, 4). The y of pos is kept.
            m_Radius = UnityEngine.Random.Range(0f, m_Radius);
            float x = m_Radius * Mathf.Cos(angle);
            float z = m_Radius * Mathf.Sin(angle);
            Vector3 point = new Vector3(x, 0, z);
            return point + pos;
        }

        double __GetRandomValue(double min, double max)
        {
            // Scales NextDouble's [0, 1) range into [min, max).
            return random.NextDouble() * (max - min) + min;
        }
        /// <summary>
        /// 返回扇形范围内的随机点
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="m_Radius"></param>
        /// <param name="angleMin"></param>
        /// <param name="angleMax"></param>
        /// <returns></returns>
        private Vector3 __GetSectorPoint(Vector3 pos, float m_Radius, int angleMin, int angleMax)
        {
            // Degrees are converted to radians before interpolating. angleMin 0 and angleMax 90
            // give an angle in [0, π/2), measured from +x toward +z, since cos feeds x and sin
            // feeds z below.
            float angle = (float)random.NextDouble() * (angleMax * Mathf.Deg2Rad - angleMin * Mathf.Deg2Rad) + angleMin * Mathf.Deg2Rad;
            m_Radius = UnityEngine.Random.Range(Mathf.Min(20f, m_Radius), m_Radius);
            float x = m_Radius * Mathf.Cos(angle);
            float z = m_Radius * Mathf.Sin(angle);
            Vector3 point = new Vector3(x, 0, z);
            return point + pos;
        }
        /// <summary>
        /// 判断线段相交
        /// </summary>
        /// <param name="lineAStart"></param>
        /// <param name="lineAEnd"></param>
        /// <param name="lineBStart"></param>
        /// <param name="lineBEnd"></param>
        /// <returns></returns>
        private Vector3 __GetIntersection(Vector3 lineAStart, Vector3 lineAEnd, Vector3 lineBStart, Vector3 lineBEnd)
        {
            // Only x and y are used. Both segments are treated as infinite lines to find the
            // crossing, and the point is then checked against both segments.
            float lax = lineAStart.x, lay = lineAStart.y, lbx = lineAEnd.x, lby = lineAEnd.y, lcx = lineBStart.x, lcy = lineBStart.y, ldx = lineBEnd.x, ldy = lineBEnd.y;
            //两条直线都垂直于x轴
            if (lax == lbx && lcx == ldx && lax == lcx)
            {
                return Vector3.zero;
            }
            if (lay == lby && lcy == ldy && lay == lcy)
            {
                return Vector3.zero;
            }
            // Two vertical or two horizontal segments are parallel and give Vector3.zero. The two
            // checks above are the collinear cases of these and return the same value.
            if (lax == lbx && lcx == ldx)
            {
                return Vector3.zero;
            }
            if (lay == lby && lcy == ldy)
            {
                return Vector3.zero;
            }
            float x;
            float y;
            // A vertical AB has no slope, so x is fixed at AB's x and y is read off line CD. The
            // next branch mirrors this for a vertical CD.
            if (lax == lbx)
            {
                float kCD = (ldy - lcy) / (ldx - lcx);
                float bCD = -kCD * lcx + lcy;
                x = lax;
                y = bCD + kCD * lax;
            }
            else if (lcx == ldx)
            {
                float kAB = (lby - lay) / (lbx - lax);
                float bAB = -kAB * lax + lay;
                x = lcx;
                y = bAB + kAB * lcx;
            }
            else
            {
                float kAB = (lby - lay) / (lbx - lax);
                float bAB = -kAB * lax + lay;
                float kCD = (ldy - lcy) / (ldx - lcx);
                float bCD = -kCD * lcx + lcy;
                // Both lines are in y = kx + b form; with kAB = 1, bAB = 0, kCD = -1, bCD = 2, x
                // is 1 and y is 1. A horizontal AB keeps its own y, which rounding in kCD could miss.
                x = (bAB - bCD) / (kCD - kAB);
                y = lay == lby ? lay : bCD + kCD * x;
            }
            // The point is kept only if it falls within both segments' x and y ranges; otherwise
            // Vector3.zero is returned, as for parallel input.
            if (IsInsideLine(lineAStart, lineAEnd, x, y) && IsInsideLine(lineBStart, lineBEnd, x, y))
            {
                return new Vector3(x, y, 0);
            }

            return Vector3.zero;
        }
        /// <summary>
        /// 判断焦点在线段内
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private bool IsInsideLine(Vector3 start, Vector3 end, float x, float y)
        {
            // Tests the segment's bounding box, ends included, whichever direction the segment
            // runs. This is enough for a point already on the segment's line: for example, (1,1)
            // falls within (0,0)-(2,2).
            return
                (x >= start.x && x <= end.x || x >= end.x && x <= start.x)
                && (y >= start.y && y <= end.y || y >= end.y && y <= start.y);
        }
        /// <summary>
        /// 绕2d中心点旋转
        /// </summary>
        /// <param name="angle"></param>
        /// <param name="v2"></param>
        /// <returns></returns>
        private Vector2 __RotaFormCenter(float angle, Vector2 v2)
        {
            // Rotates counterclockwise about the origin by angle degrees: 90 turns (1, 0) into (0,
            // 1), within float rounding.
            float radian = angle * Mathf.Deg2Rad;
            float x = Mathf.Cos(radian) * v2.x - Mathf.Sin(radian) * v2.y;
            float y = Mathf.Cos(radian) * v2.y + Mathf.Sin(radian) * v2.x;

            return new Vector2(x, y);
        }

        private Vector3 __RotaFormCenterXY(float angle, Vector3 v3)
        {
            Vector2 v2 = __RotaFormCenter(angle, new Vector2(v3.x, v3.y));
            // z passes through unchanged.
            return new Vector3(v2.x, v2.y, v3.z);
        }
        private Vector3 __RotaFormCenterXZ(float angle, Vector3 v3)
        {
            Vector2 v2 = __RotaFormCenter(angle, new Vector2(v3.x, v3.z));
            // x and z are rotated as a 2D pair and y is kept, so with angle 90 the point (1, 5, 0)
            // becomes (0, 5, 1).
            return new Vector3(v2.x, v3.y, v2.y);
        }
        private Vector2 __RotaFormCenterXY(float angle, Vector2 v2)
        {
            return __RotaFormCenter(angle, v2);
        }
        private Vector2 __Pos3D2Panel(Vector3 pos3d)
        {
            // Viewport coordinates run from 0 to 1 starting at the bottom left, so subtracting 0.5
            // below centres them. This needs a camera tagged MainCamera, since Camera.main is null
            // without one.
            Vector3 point = Camera.main.WorldToViewportPoint(pos3d);
            float matchHeight = 2248f;
            // The panel is taken as 2248 high, with its width following the screen aspect. On a
            // 1080x1920 screen matchWidth is 1264.5, and viewport (0.75, 0.5) maps to (316.125,
            // 0). The public Pos3D2Panel widens this Vector2 to a Vector3 with z 0.
            float matchWidth = 2248f / Screen.height * Screen.width;
            return new Vector2((point.x - 0.5f) * matchWidth, (point.y - 0.5f) * matchHeight);
        }
        private int __Str2Int(string str)
        {
            int value = 0;
            // TryParse uses the current culture and leaves value at 0 on null, empty or malformed
            // text, so "abc" and "0" both return 0.
            int.TryParse(str, out value);
            return value;
        }
        private float __Str2Float(string str)
        {
            float value = 0;
            // Parsed with the invariant culture, so the decimal separator is a dot whatever the
            // device locale.
            float.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value);
            // AllowThousands lets "1,234.5" parse to 1234.5; any failed parse leaves 0.
            return value;
        }
        /// <summary>
        /// 射线法判断点是否在多边形区域内
        /// </summary>
        /// <param name="points">多边形每个顶点坐标</param>
        /// <param name="chkP">当前点位</param>
        /// <returns></returns>
        private bool __IsInSidePloy(List<Vector2> points, Vector2 chkP)
        {
            // Ray casting: each edge that a horizontal ray crosses to the left of chkP flips
            // isSide, so an odd number of crossings means inside. An empty list skips the loop and
            // returns false.
            bool isSide = false;
            int vertextIndex = 0;
            // vertextIndex2 trails one vertex behind and starts at the last vertex, so the first
            // edge joins the last vertex to the first and closes the polygon.
            int vertextIndex2 = points.Count - 1;
            while (vertextIndex < points.Count)
            {
                // One end must be strictly below chkP.y and the other at or above it. This
                // half-open test counts a vertex lying exactly at that height only once, and it
                // guarantees a non-zero divisor in the crossing formula below.
                if (
                    (points[vertextIndex].y < chkP.y && points[vertextIndex2].y >= chkP.y || points[vertextIndex2].y < chkP.y && points[vertextIndex].y >= chkP.y)
                )
                {
                    // Quick reject: if both ends lie to the right of chkP, the crossing cannot be
                    // to its left.
                    if (points[vertextIndex].x <= chkP.x || points[vertextIndex2].x <= chkP.x)
                    {
                        // Interpolates the edge's x at height chkP.y. For the square
                        // (0,0),(2,0),(2,2),(0,2) and chkP (1,1), only the edge from (0,2) to
                        // (0,0) crosses to the left, at x 0, so isSide ends true.
                        if (points[vertextIndex].x + (chkP.y - points[vertextIndex].y) / (points[vertextIndex2].y - points[vertextIndex].y) * (points[vertextIndex2].x - points[vertextIndex].x) < chkP.x)
                        {
                            isSide = !isSide;
                        }
                    }
                }
                // Moves the trailing index to the current vertex, then advances the current one.
                vertextIndex2 = vertextIndex++;
            }
            return isSide;
        }

    }
}
