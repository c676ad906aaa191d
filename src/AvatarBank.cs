/*
 * Builds the 3D models shown in the interface and the world: player avatars by career (their
 * class's model) and monsters by model id, each loaded from Resources/Model/<model id> with its
 * animation. Released models are parked inactive under the bank and handed out again for the same
 * model; ReleaseResources drops the parked ones and ReleaseImmediately all of them.
 */
using System.Collections.Generic;
using UnityEngine;
using GameCore;
using ResourceLoad;

public class AvatarBank : MonoBehaviour
{
    static AvatarBank m_single;

    Dictionary<GameObject, string> m_used = new Dictionary<GameObject, string>();
    List<KeyValuePair<string, GameObject>> m_free = new List<KeyValuePair<string, GameObject>>();

    public static AvatarBank GetSingle()
    {
        if (m_single == null)
        {
            m_single = FindObjectOfType(typeof(AvatarBank)) as AvatarBank;
        }
        return m_single;
    }

    void Awake()
    {
        m_single = this;
    }

    GameObject GetModel(string key, int modelId, string layer)
    {
        GameObject go = null;
        for (int i = 0; i < m_free.Count; i++)
        {
            if (m_free[i].Key == key && m_free[i].Value != null)
            {
                go = m_free[i].Value;
                m_free.RemoveAt(i);
                break;
            }
        }
        if (go == null)
        {
            Single<ResourceHandler>.Instance.LoadRes("Model/" + modelId, (res) =>
            {
                go = res != null ? Instantiate(res) as GameObject : new GameObject();
            }, true);
            go.name = key;
            // A model whose art is missing stands still in its idle clip, its default one, which the pages play, and
            // is an avatar with no meshes to tint.
            if (go.GetComponent<Animation>() == null)
            {
                Animation idle = go.AddComponent<Animation>();
                idle.clip = new AnimationClip();
                idle.AddClip(idle.clip, "Idle");
            }
            if (go.GetComponent<AvatarUnit>() == null) go.AddComponent<AvatarUnit>();
            go.GetComponent<AvatarUnit>().CloneInit();
        }
        go.transform.parent = null;
        go.SetActive(true);
        Utility.SetLayer(go.transform, layer);
        m_used[go] = key;
        return go;
    }

    GameObject GetAvatar(int career, string layer)
    {
        GameObject go = GetModel("Avatar_" + career, StaticDatar.G.m_NClass_dic[career].model, layer);
        if (go.GetComponent<AvatarUnit>() == null) go.AddComponent<AvatarUnit>();
        // A player model is touched and walks in the lobby (HallHero): its collider and agent.
        if (go.GetComponent<BoxCollider>() == null) go.AddComponent<BoxCollider>();
        if (go.GetComponent<NavMeshAgent>() == null) go.AddComponent<NavMeshAgent>();
        // The art is missing: the blank model gets the lobby's idle and run clips, empty.
        Animation anim = go.GetComponent<Animation>();
        foreach (string clip in new string[] { "Safe_Idle", "Run" })
        {
            if (anim[clip] == null) anim.AddClip(new AnimationClip(), clip);
        }
        return go;
    }

    public GameObject GetAvatarModelByEquip(int career, List<int> equips, int jx, bool showHat, WingInfo wing, string layer = "Sprite")
    {
        return GetAvatar(career, layer);
    }

    public GameObject GetAvatarModelDirect(int career, List<int> avatars, int jx, bool showHat, WingInfo wing, string layer = "Sprite")
    {
        return GetAvatar(career, layer);
    }

    public GameObject GetMonsetrModel(int modelId, string layer = "Sprite", bool shadow = false, bool ui = false, bool anim = false)
    {
        return GetModel("Monster_" + modelId, modelId, layer);
    }

    public void ReleaseGo(GameObject go)
    {
        string key;
        if (go == null || !m_used.TryGetValue(go, out key))
        {
            return;
        }
        m_used.Remove(go);
        go.SetActive(false);
        go.transform.parent = transform;
        m_free.Add(new KeyValuePair<string, GameObject>(key, go));
    }

    /// <summary>
    /// Applies the scene's material settings again to the models in use.
    /// </summary>
    public void ReSetMat()
    {
        MapConfig config = FindObjectOfType(typeof(MapConfig)) as MapConfig;
        if (config == null) return;
        foreach (GameObject go in m_used.Keys)
        {
            if (go == null) continue;
            foreach (SkinnedMeshRenderer smr in go.GetComponentsInChildren<SkinnedMeshRenderer>(true))
            {
                config.ApplyOne(smr);
            }
        }
    }

    public void ReleaseResources()
    {
        foreach (KeyValuePair<string, GameObject> kv in m_free)
        {
            if (kv.Value != null) Destroy(kv.Value);
        }
        m_free.Clear();
    }

    public void ReleaseImmediately()
    {
        ReleaseResources();
        foreach (GameObject go in m_used.Keys)
        {
            if (go != null) Destroy(go);
        }
        m_used.Clear();
    }
}
