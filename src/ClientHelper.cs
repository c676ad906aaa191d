using UnityEngine;

public class ClientHelper
{
    /// <summary>
    /// 求垂足
    /// </summary>
    /// <returns>垂足</returns>
    /// <param name="_p1">直线上的点1</param>
    /// <param name="_p2">直线上的点2</param>
    /// <param name="_point">目标点</param>
    /// <param name="_extern">If set to <c>true</c> _extern.扩展的 垂点不在线段内就求与终点的(比如河道)</param>
    public static Vector3 ChuiZu(Vector3 _p1, Vector3 _p2, Vector3 _point, bool _extern  = false)
    {
        _p1.y = _p2.y = _point.y = 0;

        float k = 0;
        if (_p2.x != _p1.x)
        {
            k = (_p2.z - _p1.z) / (_p2.x - _p1.x);
        }
        Vector3 rv = new Vector3 (0f, 0f, 0f);
        rv.y = 0;
        rv.x = (k * k * _p1.x + k * (_point.z - _p1.z) + _point.x) / (k * k + 1);
        rv.z = k * (rv.x - _p1.x) + _p1.z;
        if (_p2.x == _p1.x)
        {
            rv.x = _p1.x;
            rv.z = _point.z;
        }

        if (_extern && !InLine(_p1, _p2, rv))
        {
            if (Vector3.Distance(_p1, rv) < Vector3.Distance(_p2, rv))
            {
                return _p1;
            }
            return _p2;
        }

        return rv;
    }

    /// <summary>
    /// 目标点是否在垂足落在线段上
    /// </summary>
    /// <returns><c>true</c>, if in line was chuied, <c>false</c> otherwise.</returns>
    /// <param name="_p1">直线上的点1</param>
    /// <param name="_p2">直线上的点2</param>
    /// <param name="_point">目标点</param>
    public static bool ChuiZuInLine(Vector3 _p1, Vector3 _p2, Vector3 _point)
    {
        _p1.y = _p2.y = _point.y = 0;

        float k = 0;
        if (_p2.x != _p1.x)
        {
            k = (_p2.z - _p1.z) / (_p2.x - _p1.x);
        }
        Vector3 rv = new Vector3();
        rv.y = 0;
        rv.x = (k * k * _p1.x + k * (_point.z - _p1.z) + _point.x) / (k * k + 1);
        rv.z = k * (rv.x - _p1.x) + _p1.z;
        if (_p2.x == _p1.x)
        {
            rv.x = _p1.x;
            rv.z = _point.z;
        }

        return InLine(_p1, _p2, rv);
    }

    /// <summary>
    /// 目点标是否在扇形中
    /// </summary>
    /// <returns><c>true</c>, if sh anx in was ined, <c>false</c> otherwise.</returns>
    /// <param name="_origin">Origin.</param>
    /// <param name="_dir">Dir.</param>
    /// <param name="_dis">Dis.</param>
    /// <param name="_deg">Degree.</param>
    /// <param name="_tpos">Tpos.</param>
    public static bool InShanXing(Vector3 _origin, Vector3 _dir, float _dis, float _deg, Vector3 _tpos)
    {
        _origin.y = 0;
        _dir.y = 0;

        // 距离小于技能距离
        if (Vector3.Distance(_origin, _tpos) <= _dis)
        {
            // 在中心线上
            float d = Vector3.Distance(_origin, _tpos);
            Vector3 p2 = _origin + _dir * _dis;
            if (ClientHelper.InLine(_origin, p2, _tpos))
            {
                return true;
            }

            // 垂足在中心线上时判断夹角
            Vector3 cp = ChuiZu(_origin, p2, _tpos, false);
            if (ClientHelper.InLine(_origin, p2, cp))
            {
                float d2 = Vector3.Distance(cp, _tpos);
                float tgV = Mathf.Asin(d2 / d) * Mathf.Rad2Deg; 

                if(tgV <= _deg * 0.5f)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 求垂足
    /// </summary>
    /// <returns>垂足</returns>
    /// <param name="_holder">计算路径球现和相关线段的容器</param>
    /// <param name="_index">线段下标. 线段由下标_index 和 下标_index + 1 组成一条线段</param>
    /// <param name="_point">目标点</param>
    /// <param name="_extern">If set to <c>true</c> _extern.扩展的 垂点不在线段内就求与终点的(比如河道)</param>
    public static Vector3	ChuiZu(WaypointsHolder _holder, int _index, Vector3 _point, bool _extern)
    {
        Vector3 p1 = _holder.wayPoints[_index].transform.position;
        Vector3 p2 = _holder.wayPoints[_index + 1].transform.position;

        p1.y = p2.y = _point.y = 0;
     
        float k = p2.x != p1.x ? (p2.z - p1.z) / (p2.x - p1.x) : 0f;
        Vector3 rv = new Vector3();
        rv.y = 0;
        rv.x = (k * k * p1.x + k * (_point.z - p1.z) + _point.x) / (k * k + 1);
        rv.z = k * (rv.x - p1.x) + p1.z;
        if (p2.x == p1.x)
        {
            rv.x = p1.x;
            rv.z = _point.z;
        }

        if (_extern && !InLine(_holder, _index, rv))
        {
            if (Vector3.Distance(p1, rv) < Vector3.Distance(p2, rv))
            {
                return p1;
            }
            return p2;
        }

        return rv;
    }

    /// <summary>
    /// 目标点是否在线上
    /// </summary>
    /// <returns><c>true</c>, if in line was ined, <c>false</c> otherwise.</returns>
    /// <param name="_holder">计算路径球现和相关线段的容器</param>
    /// <param name="_index">线段下标. 线段由下标_index 和 下标_index + 1 组成一条线段</param>
    /// <param name="_point">目标点</param>
    public static bool InLine(WaypointsHolder _holder, int _index, Vector3 _point)
    {
        Vector3 p1 = _holder.wayPoints[_index].transform.position;
        Vector3 p2 = _holder.wayPoints[_index + 1].transform.position;

        p1.y = p2.y = _point.y = 0;

        // 判断目标点是否在线段上
        float dis = Vector3.Distance(p1, p2) - (Vector3.Distance(p1, _point) + Vector3.Distance(p2, _point));

        return Mathf.Abs(dis) < 0.1f;
    }

    public static bool InLine(Vector3 _p1, Vector3 _p2, Vector3 _point)
    {
        _p1.y = _p2.y = _point.y = 0;

        // 判断目标点是否在线段上
        float dis = Vector3.Distance(_p1, _p2) - (Vector3.Distance(_p1, _point) + Vector3.Distance(_p2, _point));

        return Mathf.Abs(dis) < 0.1f;
    }
}
