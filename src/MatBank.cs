/*
 * Pools the materials that avatars put on their parts, by material name: NewMat lends a copy of
 * the named material (loaded once from Resources/Materials), PushMat takes it back for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

public class MatBank
{
    static MatBank m_single;

    Dictionary<string, Material> m_source_dic = new Dictionary<string, Material>();
    Dictionary<string, Stack<Material>> m_free_dic = new Dictionary<string, Stack<Material>>();

    public static MatBank GetSingle()
    {
        if (m_single == null)
        {
            m_single = new MatBank();
        }
        return m_single;
    }

    public Material NewMat(string name, Object owner)
    {
        Stack<Material> free;
        if (m_free_dic.TryGetValue(name, out free) && free.Count > 0)
        {
            return free.Pop();
        }
        Material source;
        if (!m_source_dic.TryGetValue(name, out source))
        {
            source = Resources.Load<Material>("Materials/" + name);
            m_source_dic[name] = source;
        }
        Material mat = source != null ? new Material(source) : new Material(Shader.Find("Diffuse"));
        mat.name = name;
        return mat;
    }

    public void PushMat(Material mat)
    {
        if (mat == null) return;
        Stack<Material> free;
        if (!m_free_dic.TryGetValue(mat.name, out free))
        {
            free = new Stack<Material>();
            m_free_dic[mat.name] = free;
        }
        free.Push(mat);
    }
}
