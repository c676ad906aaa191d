/*
 * Drives a character model built on BaseAvatar. Init starts the idle animation, attaches a scaled
 * shadow and caches the "root" child, which HideBody and ShowBody toggle. ShowWing attaches a wing
 * model once, wraps it in its own BaseAvatar and dresses it from the StaticDatar wing table. The
 * materials and renderers collected by CloneInit are the shared state that SetMatArg, SetMatKey,
 * LogMat and Release work over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AvatarUnit : BaseAvatar
{
    private BaseAvatar wingAvatar;
    private Animation m_ani;

    private GameObject m_shaodw_go;
    private GameObject root;
    private GameObject go;

    public void Init( float _model_offset )
    {
        Init();

        m_ani = GetComponentInChildren<Animation>();
        // Prefers a "Safe_Idle" clip and falls back to "Idle" when the Animation has no clip by
        // that name.
        if (m_ani["Safe_Idle"] != null)
        {
            m_ani.Play("Safe_Idle");
        }
        else
        {
            m_ani.Play("Idle");
        }
        if (m_shaodw_go == null)
        {
            m_shaodw_go = ResMgr.GetSingle().GetUnit("Body_shadow");
            m_shaodw_go.transform.parent = gameObject.transform;
            // Only x and z take the offset, so an offset of 2 gives a shadow scale of (2, 1, 2).
            m_shaodw_go.transform.localScale = new Vector3(_model_offset,1,_model_offset);
            m_shaodw_go.transform.localPosition = Vector3.up * 0.06f;
        }
        if (root == null)
        {
            Transform root_transform = transform.FindChild("root");
            if (root_transform != null)
            {
                root = root_transform.gameObject;
            }
        }
    }

    public void HideBody()
    {
        if (m_shaodw_go != null)
        {
            m_shaodw_go.SetActive(false);
        }
        if (root != null)
        {
            root.SetActive(false);
        }
        // Renderers whose root bone name contains "Prop" stay active, so props remain visible
        // while body meshes hide; ShowBody does not reactivate these renderers.
        foreach (SkinnedMeshRenderer body_sr in m_sr_list)
        {
            if (!body_sr.rootBone.name.Contains("Prop"))
                body_sr.gameObject.SetActive(false);
        }
    }

    public void ShowWing(int id, string _layer = "")
    {
        if (id == 0)
        {
            HideWing();
            return;
        }
        // The wing model is attached only once; later calls reset the existing wing avatar
        // instead.
        if (wingAvatar == null)
        {
            // The wing prefab is attached at this avatar's "bodywing_Dummy" bone, and below only
            // its child of that same name is left active.
            GameObject go = AttachNode("Art_Resources/Characters/Hero/Wings/Wings", GetBone("bodywing_Dummy"), Vector3.zero, Quaternion.identity);
            wingAvatar = go.GetComponent<BaseAvatar>();
            if (wingAvatar == null)
                wingAvatar = go.AddComponent<BaseAvatar>();
            Transform tf = wingAvatar.transform;
            for (int i = 0; i < tf.childCount;i++)
            {
                Transform child_tf = tf.GetChild(i);
                if (child_tf.name== "bodywing_Dummy")
                {
                    child_tf.gameObject.SetActive(true);
                }
                else
                {
                    child_tf.gameObject.SetActive(false);
                }
            }
        }
        else
            wingAvatar.ResetAvatar();

        if (!string.IsNullOrEmpty(_layer))
        {
            GameCore.Utility.SetLayer(wingAvatar.transform, _layer);
        }
        


        // Ids missing from the wing table return here, after the wing is attached and layered but
        // before any scale, effect or material is applied.
        if (!StaticDatar.GetSingle().m_wingList_dic.ContainsKey(id))
            return;
        // The table scale is in hundredths: a scale of 150 gives a uniform local scale of 1.5.
        wingAvatar.transform.localScale = ((float)StaticDatar.GetSingle().m_wingList_dic[id].scale) * Vector3.one / 100f;

        // A double effect takes priority over per-model materials and is placed at this avatar's
        // "Bip001 Spine1" bone, not on a wing bone.
        if (!string.IsNullOrEmpty(StaticDatar.GetSingle().m_wingList_dic[id].eff_double))
        {
            GameObject go = wingAvatar.AttachNode(StaticDatar.GetSingle().m_wingList_dic[id].eff_double, GetBone("Bip001 Spine1"), new Vector3(1f,-0.05f,0f), Quaternion.Euler(new Vector3(-90, 90f, 0)));
            GameCore.Utility.SetLayer(go.transform, "Wings");
        }
        else if (StaticDatar.GetSingle().m_wingList_dic[id].models.Count > 0)
        {
            for (int i = 0; i < StaticDatar.GetSingle().m_wingList_dic[id].models.Count; i++)
            {
                // The model list is read in order and stops at the first entry with an empty
                // mode_id.
                if (string.IsNullOrEmpty(StaticDatar.GetSingle().m_wingList_dic[id].models[i].mode_id))
                    break;
                GameObject go = wingAvatar.GetBody(StaticDatar.GetSingle().m_wingList_dic[id].models[i].mode_id);
                if (go != null)
                {
                    go.SetActive(true);
                    SkinnedMeshRenderer sr = go.GetComponent<SkinnedMeshRenderer>();
                    string mat_name = StaticDatar.GetSingle().m_wingList_dic[id].models[i].mode_mat;

                    // Above zero, each material slot gets a new mat_name material carrying that
                    // slot's old main texture, so 3 slots give 3 new materials; otherwise one new
                    // material replaces the renderer's material.
                    if (StaticDatar.GetSingle().m_wingList_dic[id].models[i].defaultTexture > 0)
                    {
                        Material[] mats = new Material[sr.materials.Length];
                        for (int j = 0; j < sr.materials.Length; j++)
                        {
                            Material mat = MatBank.GetSingle().NewMat(mat_name, wingAvatar);
                            mat.SetTexture("_MainTex", sr.materials[j].mainTexture);
                            mats[j] = mat;
                        }

                        sr.materials = mats;

                    }
                    else
                        sr.material = MatBank.GetSingle().NewMat(mat_name, wingAvatar);
                }
            }

        }

        // Applied whichever branch ran above, twice: on wingBone01 and wingBone04 with opposite y
        // rotations and scales of one and minus one, mirroring it across the wings.
        if (!string.IsNullOrEmpty(StaticDatar.GetSingle().m_wingList_dic[id].eff_single))
        {
            GameObject go = wingAvatar.AttachNode(StaticDatar.GetSingle().m_wingList_dic[id].eff_single, wingAvatar.GetBone("wingBone01"), new Vector3(-0.03f, 0f, 0f), Quaternion.Euler(new Vector3(0f, -90f, 0f)),Vector3.one);
            GameCore.Utility.SetLayer(go.transform, "Default");
            GameObject go1 = wingAvatar.AttachNode(StaticDatar.GetSingle().m_wingList_dic[id].eff_single, wingAvatar.GetBone("wingBone04"), new Vector3(-0.03f, 0f, 0f), Quaternion.Euler(new Vector3(0f, 90f, 0f)), -Vector3.one);
            GameCore.Utility.SetLayer(go1.transform, "Default");
        }
    }

    public void HideWing()
    {
        // Dropping the reference makes the next ShowWing attach a new wing; ResetAvatar is then
        // called on this avatar as well.
        if (wingAvatar != null)
        {
            wingAvatar.ResetAvatar();
            wingAvatar = null;
        }
        ResetAvatar();
    }

    public void ShowBody()
    {
        if (m_shaodw_go != null)
        {
            m_shaodw_go.SetActive(true);
        }
        if (root != null)
        {
            root.SetActive(true);
        }
    }

    override public void CloneInit()
    {
        // Rebuilds the material, renderer and name lookup collections from scratch from every
        // skinned renderer under this object, then stops the animation.
        m_ani = GetComponentInChildren<Animation>();
        m_mat_list = new List<Material>();
        m_sr_list = new List<SkinnedMeshRenderer>();
        m_sr_dic = new Dictionary<string, SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer body_sr in GetComponentsInChildren<SkinnedMeshRenderer>())
        {
            // Renderer.material gives this renderer its own material instance, so SetMatArg and
            // SetMatKey affect only this object.
            m_mat_list.Add(body_sr.material);
            m_sr_list.Add(body_sr);
            // Keys are GameObject names; Dictionary.Add throws if two renderers share a name.
            m_sr_dic.Add(body_sr.gameObject.name, body_sr);
        }
        m_ani.Stop();
    }

    override public void ChangeMat(string mat_name, string _main_tex_pro = "_MainTex")
    {
        base.ChangeMat(mat_name, _main_tex_pro);
    }

    public void SetMatArg(string _arg_name, float _arg)
    {
        // Only materials in m_mat_list are changed, so this has no effect after Release until the
        // list is refilled.
        for (int i = 0; i < m_mat_list.Count; i++)
        {
            m_mat_list[i].SetFloat(_arg_name, _arg);
        }
    }

    public void SetMatArg(string _arg_name, Color _arg)
    {
        for (int i = 0; i < m_mat_list.Count; i++)
        {
            m_mat_list[i].SetColor(_arg_name, _arg);
        }
    }

    public void SetMatKey(string _key, bool _active)
    {
        if (_active)
        {
            for (int i = 0; i < m_mat_list.Count; i++)
            {
                m_mat_list[i].EnableKeyword(_key);
            }
        }
        else
        {
            for (int i = 0; i < m_mat_list.Count; i++)
            {
                m_mat_list[i].DisableKeyword(_key);
            }
        }
    }


    public void LogMat()
    {
        for( int i=0;i< m_sr_list.Count;i++)
        {
            Debug.Log(m_sr_list[i].material.name, m_sr_list[i].gameObject);
            Debug.Log(m_sr_list[i].material.shader.name);
        }
    }

    public GameObject Go
    {
        get
        {
            if (go == null)
            {
                go = gameObject;
            }
            return go;
        }
    }

    public Animation Ani
    {
        get
        {
            return m_ani;
        }
    }

    public void Play(string anim)
    {
        if (m_ani == null)
        {
            m_ani = GetComponentInChildren<Animation>();
        }
        if (m_ani[anim] != null)
        {
            // m_ani is fetched again when null, such as after Release; the clip's speed is reset
            // to 1 before playing, and missing clips fall back to "Idle".
            m_ani[anim].speed = 1;
            m_ani.Play(anim);
        }
        else
        {
            m_ani.Play("Idle");
        }
    }

    public void ShowShadow(bool _show)
    {
        // Expects Init to have created the shadow.
        m_shaodw_go.SetActive(_show);
    }

    public void Release()
    {
        // Returns every collected material to MatBank, then empties all collections and drops the
        // animation reference, which Play fetches again if needed.
        for (int i = 0; i < m_mat_list.Count; i++)
        {
            MatBank.GetSingle().PushMat(m_mat_list[i]);
        }
        m_mat_list.Clear();
        m_sr_list.Clear();
        m_sr_dic.Clear();
        m_ani = null;
    }
}
