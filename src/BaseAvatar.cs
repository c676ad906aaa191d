using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A character model: its skinned body parts and their materials, the bones things hang on, and
/// the pieces attached to them (wings, effects), which ResetAvatar takes off again.
/// </summary>
public class BaseAvatar : MonoBehaviour
{
    protected List<Material> m_mat_list = new List<Material>();
    protected List<SkinnedMeshRenderer> m_sr_list = new List<SkinnedMeshRenderer>();
    protected Dictionary<string, SkinnedMeshRenderer> m_sr_dic = new Dictionary<string, SkinnedMeshRenderer>();
    private List<GameObject> m_attached = new List<GameObject>();

    /// <summary>
    /// Collects the body parts of the model and the materials they wear.
    /// </summary>
    public void Init()
    {
        m_mat_list.Clear();
        m_sr_list.Clear();
        m_sr_dic.Clear();
        foreach (SkinnedMeshRenderer sr in GetComponentsInChildren<SkinnedMeshRenderer>(true))
        {
            m_sr_list.Add(sr);
            m_mat_list.Add(sr.material);
            m_sr_dic[sr.gameObject.name] = sr;
        }
    }

    public virtual void CloneInit()
    {
        Init();
    }

    /// <summary>
    /// Puts the named material on every body part, keeping each part's own texture.
    /// </summary>
    public virtual void ChangeMat(string mat_name, string _main_tex_pro = "_MainTex")
    {
        m_mat_list.Clear();
        foreach (SkinnedMeshRenderer sr in m_sr_list)
        {
            Material mat = MatBank.GetSingle().NewMat(mat_name, this);
            mat.SetTexture(_main_tex_pro, sr.material.GetTexture(_main_tex_pro));
            sr.material = mat;
            m_mat_list.Add(mat);
        }
    }

    public Transform GetBone(string name)
    {
        return MonoUtil.FindRecursively(transform, name);
    }

    /// <summary>
    /// The body part of that name, or null.
    /// </summary>
    public GameObject GetBody(string name)
    {
        SkinnedMeshRenderer sr;
        if (m_sr_dic.TryGetValue(name, out sr))
        {
            return sr.gameObject;
        }
        Transform part = GetBone(name);
        return part != null ? part.gameObject : null;
    }

    /// <summary>
    /// Hangs a copy of the prefab at the path on the bone (on the model itself when there is no
    /// such bone).
    /// </summary>
    public GameObject AttachNode(string path, Transform bone, Vector3 localPosition, Quaternion localRotation)
    {
        return AttachNode(path, bone, localPosition, localRotation, Vector3.one);
    }

    public GameObject AttachNode(string path, Transform bone, Vector3 localPosition, Quaternion localRotation, Vector3 localScale)
    {
        GameObject go = (GameObject)Object.Instantiate(Resources.Load(path));
        go.transform.parent = bone != null ? bone : transform;
        go.transform.localPosition = localPosition;
        go.transform.localRotation = localRotation;
        go.transform.localScale = localScale;
        m_attached.Add(go);
        return go;
    }

    public void ResetAvatar()
    {
        foreach (GameObject go in m_attached)
        {
            if (go != null)
            {
                Destroy(go);
            }
        }
        m_attached.Clear();
    }
}
