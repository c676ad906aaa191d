/*
 * Answers movement questions for characters on the navigation mesh through one shared instance:
 * finding a path, a yes/no reachability test, tests for crossing invisible walls, and a clamp that
 * returns where a move stops. Most queries set the start height to 0 and cast a physics ray half a
 * unit above it, along the horizontal direction, against the "AirWall" or "Sprite" layer. Check
 * and CanMove then fall back to a NavMesh raycast or path. The path, ray and hit fields are reused
 * across calls rather than allocated each time.
 */
using UnityEngine;

public class NavHelper
{
    UnityEngine.NavMeshPath m_path = new UnityEngine.NavMeshPath();
    Ray mTempRay = new Ray();
    RaycastHit mTempHitinfo = new RaycastHit();
    /// <summary>
    /// Tolerance in x and z that Check uses to decide whether a NavMesh hit sits at the start point
    /// itself.
    /// </summary>
    private float m_threshold = 0.001f;
    static private NavHelper m_single = null;
    /// <summary>
    /// Created on the first call, then the same instance is returned every time.
    /// </summary>
    static public  NavHelper GetSingle()
    {
        if (m_single == null)
            m_single = new NavHelper();
        return m_single;
    }

    public Vector3[] GetPath(Vector3 _bpos, Vector3 _dpos)
    {
        if (UnityEngine.NavMesh.CalculatePath(_bpos, _dpos, -1, m_path))
        {
            // When the first leg of a path with more than two corners is under 10 units, the path
            // is recalculated toward a point 10 units along that leg. For example, start (0,0,0)
            // with first corner (3,0,4) is 5 units away, so the new target is (6,0,8).
            if (m_path.corners.Length > 2 && Vector3.Distance(m_path.corners[0], m_path.corners[1]) < 10.0f)
            {
				Vector3 d = m_path.corners[1] - m_path.corners[0];
                UnityEngine.NavMesh.CalculatePath(_bpos, _bpos+ d.normalized * 10, -1, m_path);
            }
            return m_path.corners;
        }

        return null;
    }

    public bool CanMove(CoreSprite _cs, Vector3 _bpos, Vector3 _dpos, bool _check_sprite = false)
    {
        if (_cs != null)
        {
            if (!_cs.CanMove(_dpos)) return false;
        }

        // Pathing starts from height 0, not from the character's height.
        _bpos.y = 0.0f;
        UnityEngine.NavMeshPath path = new UnityEngine.NavMeshPath();
        bool b = UnityEngine.NavMesh.CalculatePath(_bpos, _dpos, -1, path);
        if (!b)
        {
            return false;
        }
        if (path.status != UnityEngine.NavMeshPathStatus.PathComplete)
        {
            return false;
        }
        if (path.corners.Length < 2)
        {
            return false;
        }

        // The chained assignment also sets _dpos.y to 0, taken from _bpos. The path must end
        // within 0.3 units of that point, or the destination counts as unreachable.
        Vector3[] corners = path.corners;
        corners[corners.Length - 1].y = _dpos.y = _bpos.y;
        if (Vector3.Distance(corners[corners.Length - 1], _dpos) > 0.3f)
        {
            return false;
        }

        if (_check_sprite)
        {
            Vector3 dir = _dpos - _bpos;
            dir.y = 0;
            dir.Normalize();
            float maxd = Vector3.Distance(_bpos, _dpos);
            Ray mTempRay = new Ray(_bpos + new Vector3(0, 0.5f, 0), dir);
            RaycastHit hit = new RaycastHit();
            if (Physics.Raycast(mTempRay, out hit, maxd, LayerMask.GetMask("AirWall")))
            {
                // The wall collider must have a parent transform. Walls without MmWall always
                // block. An MmWall blocks unless the move runs along its forward axis with a dot
                // of at least 0.4, so moving straight along forward (dot 1) passes.
                if (hit.collider.transform.parent.GetComponent<MmWall>() == null)
                {
                    return false;
                }

                if (Vector3.Dot(hit.collider.transform.forward, dir) < 0.4f)
                    return false;
            }
            // Any character on the Sprite layer before the destination blocks the move.
            if (Physics.Raycast(mTempRay, out hit, maxd, LayerMask.GetMask("Sprite")))
            {
                {
                    return false;
                }
            }
            return true;
        }
        return true;
    }
    /// <summary>
    /// Returns true for any AirWall between the points, with no MmWall or facing test. _dpos keeps
    /// its height, so the ray length includes any height difference.
    /// </summary>
    public bool FlyColide(Vector3 _bpos, Vector3 _dpos)
    {
        _bpos.y = 0.0f;
        Vector3 dir = _dpos - _bpos;
        dir.y = 0;
        dir.Normalize();
        float maxd = Vector3.Distance(_bpos, _dpos);
        Ray mTempRay = new Ray(_bpos + new Vector3(0, 0.5f, 0), dir);
        RaycastHit hit = new RaycastHit();
        if (Physics.Raycast(mTempRay, out hit, maxd, LayerMask.GetMask("AirWall")))
        {
            return true;
        }
        return false;
    }
    public bool AirWallBlock(CoreSprite sprite1, CoreSprite sprite2)
    {
        Vector3 dir = sprite2.GetPos() - sprite1.GetPos();
        dir.y = 0;
        dir.Normalize();
        float maxd = Vector3.Distance(sprite2.GetPos(), sprite1.GetPos());
        // Unlike the other methods, the ray starts at the sprite's own height rather than at 0.
        mTempRay.origin = sprite1.GetPos() + Vector3.up * 0.5f;
        mTempRay.direction = dir;
        bool ret = Physics.Raycast(mTempRay, out mTempHitinfo, maxd, LayerMask.GetMask("AirWall"));

        if (ret)
        {
            return Vector3.Dot(mTempHitinfo.collider.transform.forward, dir) < 0.4f;

        }
        return false;

    }
    public bool AirWallBlock(Vector3 pos1, Vector3 pos2)
    {
        Vector3 dir = pos2 - pos1;
        dir.y = 0;
        dir.Normalize();
        float maxd = Vector3.Distance(pos2, pos1);
        mTempRay.origin = pos1 + Vector3.up * 0.5f;
        mTempRay.direction = dir;
        bool ret = Physics.Raycast(mTempRay, out mTempHitinfo, maxd, LayerMask.GetMask("AirWall"));

        if (ret)
        {
            return Vector3.Dot(mTempHitinfo.collider.transform.forward, dir) < 0.4f;

        }
        return false;

    }
    /// <summary>
    /// Returns where a move from _bpos toward _dpos stops. A refused move returns _bpos unchanged.
    /// </summary>
    public Vector3 Check(CoreSprite _cs, Vector3 _bpos, Vector3 _dpos, bool _ig_sprite = true, bool _ai = false, bool _airwall = true)
    {
        if (_cs != null)
        {
            if (!_cs.CanMove(_dpos)) return _bpos;
        }

        _bpos.y = 0.0f;
        Vector3 dir = _dpos - _bpos;
        dir.y = 0;
        dir.Normalize();
        float maxd = Vector3.Distance(_bpos, _dpos);
        Ray mTempRay = new Ray(_bpos + new Vector3(0, 0.5f, 0), dir);
        RaycastHit hit = new RaycastHit();

		// BOSS ignore cannot move block  
		if (_cs==null || _cs.GetRawInfo().m_type != SpriteType.BOSS)
		{
	        // Walls are skipped entirely for BOSS characters.
	        if (_airwall)
	        {
	            if (Physics.Raycast(mTempRay, out hit, maxd, LayerMask.GetMask("AirWall")))
	            {
	                if (hit.collider.transform.parent.GetComponent<MmWall>() == null)
	                {
	                    Vector3 v = hit.point;
	                    v.y = _bpos.y;
	                    // Stops 0.2 units short of the wall. A hit at (5,0,0) while moving along
	                    // +x returns (4.8,0,0).
	                    return v - dir * 0.2f;
	                }
	                else
	                {
	                    if (Vector3.Dot(hit.collider.transform.forward, dir) < 0.4f)
	                    {
	                        //这里修正一下点，略微多出去一点点 ?
	                        Vector3 v = hit.point;
	                        v.y = _bpos.y;
	                        return v - dir * 0.2f;
	                    }
	                }
	            }
	        }
		}

        if (!_ig_sprite)
        {
            if (Physics.Raycast(mTempRay, out hit, maxd, LayerMask.GetMask("Sprite")))
            {
                // Characters stop exactly at the hit point, with no step back.
                Vector3 v = hit.point;
                v.y = _bpos.y;
                return v;
            }
        }

        UnityEngine.NavMeshHit navHit = new UnityEngine.NavMeshHit();
        bool ret = UnityEngine.NavMesh.Raycast(_bpos, _dpos, out navHit, -1);


        if (ret)
        {
            // A mesh edge hit right at the start, within 0.001 in x and z, lets AI callers keep
            // the destination. Other callers stay at the hit position.
            if (Mathf.Abs(_bpos.x - navHit.position.x) < m_threshold)
            {
                if (Mathf.Abs(_bpos.z - navHit.position.z) < m_threshold)
                {
                    if (_ai)
                    {
                        return _dpos;
                    }
                }
            }

            return navHit.position;
        }

        // No mesh edge lies in the way, so the destination is returned with its original height.
        return _dpos;
    }
}
