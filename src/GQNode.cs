/*
 * Drives one stage node on the map. SetInfo binds a stage id and star count, picks the plain, boss
 * 1 or boss 2 frame from the stage config, and lights the earned stars. SetFront lays a pooled row
 * of path dots from the previous node to this one, and SetAni with Update pulses the node and
 * steps a lantern animation along those dots. A click through ShowDetailView checks the stage and
 * level locks in RiskState before opening the detail page with this stage and its stars. SetInfo
 * should run before SetFront, since the dots read the star count it stores.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 关卡节点
/// </summary>

public class GQNode: MonoBehaviour {
    public List<UISprite> stars;//星级 列表 每关 0-3星
    public UISprite background,GQType,mLightSprite;
    private int gqid;//关卡Id 
    private GameObject go;
    private Transform mTransform;
    private int stageid;//关卡id
    private JDstage m_stage;
    private string m_limit_info;//挑战条件 每条件
    private int m_star_num;//星级数量

    public UILabel m_index_label;
    public UISprite m_kulu_sprite;
    public GameObject NodePref;

    /// <summary>
    /// Pool of path dots. SetFront grows it and never shrinks it; dots it does not need are only
    /// deactivated.
    /// </summary>
    private List<PathNode> nodes = new List<PathNode>();

    /// <summary>
    /// m_base_dis is the gap kept free at each end of the path, and m_unit_dis is the rough spacing
    /// between dots.
    /// </summary>
    private float m_base_dis = 39;
    private float m_unit_dis = 35;
	private bool m_aniing;

    public GameObject diwen1, diwen2;
    public UITexture boss_head;
    private int m_star;
 
   

    public GameObject Go { get { if (go == null) { go = transform.gameObject; } return go; } }

    public Transform selfTransform { get { if (mTransform == null) { mTransform = transform; } return mTransform; } }

    //自动生成连接路径
    public void SetFront(GQNode _front) {	
        if (_front != null) {
            // Dots fill the distance minus both end gaps in equal steps, each centred in its slot.
            // For d = 218: pathCount = (218 - 78) / 35 = 4 and dis = 35, so dots sit 56.5, 91.5,
            // 126.5 and 161.5 units from the previous node, leaving 56.5 free at each end.
            float d = Vector3.Distance(transform.localPosition, _front.transform.localPosition);
            Vector3 normal = transform.localPosition - _front.transform.localPosition;
            normal.Normalize();
            pathCount = (int)((d - 2*m_base_dis) /m_unit_dis);
            // A truncated count of exactly zero is raised to one, so a short gap still shows a
            // dot.
            if (pathCount == 0) {
                pathCount = 1;
            }
            float dis = (d - 2 * m_base_dis) / pathCount;
            for (int i = 0; i < pathCount; i++) {
                if (nodes.Count <= i) {
                    // Missing dots are cloned from NodePref under the same parent and scale;
                    // existing ones are reused.
                    GameObject go = Instantiate(NodePref) as GameObject;
                    go.transform.parent = NodePref.transform.parent;
                    go.transform.localScale = NodePref.transform.localScale;
                    nodes.Add(go.GetComponent<PathNode>());
                }

                nodes[i].transform.localPosition = _front.transform.localPosition + normal * (i * dis + m_base_dis+dis*0.5f);
                nodes[i].gameObject.SetActive(true);
                nodes[i].state.transform.localScale = Vector3.one;
                // The dot's state sprite shows only once this stage has stars, a value that
                // SetInfo stores.
                if (m_star_num == 0) {
                    nodes[i].state.enabled = false;
                } else {
                    nodes[i].state.enabled = true;
                }
            }
            // Dots left over from a longer earlier path are hidden, not destroyed.
            for (int i = pathCount; i < nodes.Count; i++) {
                nodes[i].gameObject.SetActive(false);
            }
        } else {
            // With no previous node, every pooled dot is hidden.
            for (int i = 0; i < nodes.Count; i++) {
                nodes[i].gameObject.SetActive(false);
            }
        }

    }

    public void SetAni(bool _ani) {
        m_aniing = _ani;
        RefreshNode();
    }

    //获取关卡ID
    public int GetStageId()
    {
        return stageid;
    }

    private void RefreshNode() {
		// The light ring is white while animating or once any star is earned, and grey otherwise.
		// SetAni and SetInfo both call this, so it follows whichever input changed last.
		if(m_aniing||m_star_num>0){
			mLightSprite.color = Color.white;
		}else{
			mLightSprite.color = ColorHelper.SGrayColor;
		}
    }
	/// <summary>
    /// 设置数据信息,每关上的节点都有星级，索引，关卡配置ID
    /// </summary>
    /// <param name="_index">索引</param>
    /// <param name="stage_id">关卡ID</param>
    /// <param name="_star">星级</param>
    public void SetInfo(int _index, int stage_id, int _star) {
        Go.name = "GQNode_" + stage_id;
        m_index_label.text = (_index + 1).ToString();
		stageid = stage_id;
        m_star_num = _star;

        // Caches the stage config for this id; its boss field chooses the frame below.
        m_stage = StaticDatar.GetSingle().m_stage_dic[stage_id];
		switch (StaticDatar.GetSingle().m_stage_dic[stage_id].boss) {
			//普通、Bos、Boss
		default:
			m_kulu_sprite.enabled = false;
			m_index_label.enabled = true;
			diwen2.SetActive(false);
			diwen1.SetActive(false);
			boss_head.enabled = false;
			break;
		// Boss 1 hides the index number and shows the head frame. boss_head is left as it was
		// until BossHeadDel receives the loaded texture and enables it.
		case 1:
			m_kulu_sprite.enabled = false;//骷髅框
			m_index_label.enabled = false;
			diwen2.SetActive(true);//灯笼头像框
			diwen1.SetActive(false);
			Single<ResourceLoad.TextureHandler>.Instance.LoadBossHeadPicName(m_stage.head, BossHeadDel);
			break;
		case 2: 
			m_kulu_sprite.enabled = false;
            m_index_label.enabled = true;
			diwen2.SetActive(false);
			diwen1.SetActive(true);
			boss_head.enabled = false;
			break;
		}
		
		mLightSprite.spriteName = "Risk_Circle03";

        //设置星级显示信息
        for (int i = 0; i < stars.Count; i++) {
            // Shows the first _star sprites. With 2 stars and three sprites, sprites 0 and 1 show
            // and sprite 2 is hidden.
            if (i < _star) {
                stars[i].enabled = true;
            } else {
                stars[i].enabled = false;
            }
        }
        RefreshNode();

    }

	private void BossHeadDel(Texture2D _tex){
		boss_head.mainTexture = _tex;
		boss_head.MakePixelPerfect();
		boss_head.enabled = true;
	}
	//路径节点数量
    private int pathCount;
    private float t;
    private float st;
	private int curIndex;
    //关卡节点的动画效果
    public void Update() {
        if (m_aniing) {
            st += Time.deltaTime;
            // Scale pulses between 0.9 and 1.1, one cycle about every 1.26 seconds (2π / 5).
            transform.localScale = Vector3.one * (1 + 0.1f * Mathf.Sin(st * 5));

            if (pathCount > 0) {
                t += Time.deltaTime;
                // About every 0.1 s the lantern animation advances one step. curIndex keeps
                // growing and is passed as is, and t resets to zero, dropping any overshoot.
                if (t >= 0.1f) {
                    Single<GameCore.Utility>.Instance.LanternAnim(nodes, pathCount,curIndex);
					curIndex++;
                    t = 0;
                }
            }
        }
    }
    public void SetState() {
    }
    //显示详细信息
    public void ShowDetailView() {
        // The stage lock is checked first. isLevelLock returns a required level above zero when
        // the player's level blocks entry.
        if (Single<RiskState>.Instance.isLock(stageid))
        {
            Debug.Log(stageid);
            Single<GameCore.UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("StageFrontLimit"), -1f);
            return;
        }
        int level=Single<RiskState>.Instance.isLevelLock(stageid);
        if (level>0)
        {
            Single<GameCore.UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("StageLevelLimit",level), -1f);
            return;
        }
        Single<GameCore.UIHandler>.Instance.ShowPage("RiskDetailPage", DetailOpenDel);
    }

    /// <summary>
    /// Callback from ShowPage that hands the cached stage config and star count to the opened
    /// detail page.
    /// </summary>
    void DetailOpenDel(GameObject _go) {
        _go.GetComponent<RiskDetailPage>().SetInfo(m_stage, m_star_num);
    }
}
