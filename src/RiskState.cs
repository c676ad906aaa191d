/*
 * Holds the campaign progress as one shared instance and renders wish rewards and star rows in the
 * interface. Init must run before most queries: it rebuilds the ordered chapter and stage lists
 * from static data, sets TopNormStageID from the check-in message and opens StageStates for
 * reached stages. The other RiskState methods read those lists and the user record rows, each laid
 * out as [stage id, play count, reset count], to answer lock, entry, replay and reset questions.
 * UpdateStage moves the selection forward after a win, and RefreshStoryInfo fetches each chapter's
 * star info from the server once and caches it in StroyInfos. StarStateUnit and WishGiftNode turn
 * that state into sprites, labels and item views.
 */
using System;
using System.Collections.Generic;
using NetworkFrame;
using GameCore;
using UnityEngine;
public class RiskState :Single<RiskState>
{
    /// <summary>
    /// The selected stage; IndexStr, GetCurStoryId and TakeNumCost read it, and Init, UpdateStage
    /// and the StepStory methods move it.
    /// </summary>
    public int CurrentStageID;
    private bool mFirstChallenge =false;
    public bool isFirstChallenge
    {
        get { return mFirstChallenge; }
        set { mFirstChallenge = value; }
    }

    /// <summary>
    /// Compares against the highest passed stage, so only the single most recently reached clear
    /// matches.
    /// </summary>
    public bool isFirstPass(int id)
    {
        return Single<RiskState>.Instance.TopPassStageID == id;
    }

    //最高进入正常关卡
    public int TopNormStageID;
    //当前关卡第一次打倒故事星数
    public int CurrentStoryStar; 
    //主线关卡table
    private Dictionary<int, List<JDstage>> stageTable = new Dictionary<int, List<JDstage>>();
    //普通正常章节列表（不包括神将试炼
    public List<int> m_normal_story_list = new List<int>();
    //普通正常关卡列表（不包括神将试炼
    public List<int> m_normal_stage_list = new List<int>();
    /// <summary>
    /// Maps each chapter id to its stage ids in static-data order, so IndexOf here gives a stage's
    /// position inside its chapter.
    /// </summary>
    public Dictionary<int, List<int>> m_normal_stage_dic = new Dictionary<int, List<int>>();
    
    //关卡状态
    public Dictionary<int, StageState> StageStates = new Dictionary<int, StageState>();

    //关卡故事状态
    public Dictionary<int, RiskMsgInfo> StroyInfos = new Dictionary<int, RiskMsgInfo>();

    public int FastNum = 1;

    //最终关卡
    public int MaxStageID
    {
        get 
        {
            // Throws when Init has not filled the list yet.
            return m_normal_stage_list[m_normal_stage_list.Count-1];
        }
    }
    //最高通过
    public int TopPassStageID
    {
        get 
        {
            // Yields 0 when there is no user info or the step list is empty, and isPassStory reads
            // 0 as nothing passed.
            if (GameInfo.UserInfo == null || GameInfo.UserInfo.step == null || GameInfo.UserInfo.step.Count == 0)
            {
                return 0;
            }
            return GameInfo.UserInfo.step[0];
        }
    }

    //最高通过正常剧情
    public int TopNormalStoryID
    {
        get 
        {
            // Yields 0 when TopNormStageID is missing from the static stage table.
            if (StaticDatar.GetSingle().m_stage_dic.ContainsKey(TopNormStageID))
            {
                return StaticDatar.GetSingle().m_stage_dic[TopNormStageID].story;
            }
            return 0;
        }
    }

    public int curWishStory;

    private List<int> wishList = new List<int>();
    public List<int> WishList
    {
        get
        {
            // Built lazily on first use as the distinct chapter ids of the wish list, in
            // first-seen order; an empty static list leaves it empty, so it is rescanned on every
            // call.
            if (wishList.Count == 0)
            {
                foreach (JDstoryWish wish in StaticDatar.GetSingle().m_storyWish_list)
                {
                    if (!wishList.Contains(wish.story))
                    {
                        wishList.Add(wish.story);
                    }
                }
            }
            return wishList;
        }
    }

    public int MinNormalStoryID
    {
        // Chapter of the first static stage; throws on an empty stage list.
        get { return StaticDatar.GetSingle().m_stage_list[0].story; }
    }


    /// <summary>
    /// Set by UpdateStage to the stage just won, before CurrentStageID moves on.
    /// </summary>
    public int LastFightStageID;

    /// <summary>
    /// True when a cached chapter has reached a star threshold whose star value is not yet in its
    /// claimed award list; for example star 5 with thresholds 3, 6, 9 and award [] gives true,
    /// while award [3] gives false because 6 is not reached. Chapters not in StroyInfos give false.
    /// </summary>
    public bool CheckNotification(int stroyid)
    {
        if (Single<RiskState>.Instance.StroyInfos.ContainsKey(stroyid))
        {
            int star = Single<RiskState>.Instance.StroyInfos[stroyid].Star;
            List<int> awardInfo = Single<RiskState>.Instance.StroyInfos[stroyid].story.award;
            for (int i = 0; i < StaticDatar.GetSingle().m_story_dic[stroyid].award.Count; i++)
            {
                story_award temp = StaticDatar.GetSingle().m_story_dic[stroyid].award[i];
                if (star >= temp.star)
                {
                    // A null award list counts as nothing claimed.
                    if (awardInfo == null || (!awardInfo.Contains(temp.star)))
                        return true;
                }
            }
        }
        return false;
    }

    public bool isWishFinished
    {
        get {
            // Only the last wish entry is checked; user story records are keyed by the chapter id
            // as a string.
            int lastStory = StaticDatar.GetSingle().m_storyWish_list[StaticDatar.GetSingle().m_storyWish_list.Count - 1].story;
            if (GameInfo.UserInfo.story.ContainsKey(lastStory.ToString()))
                return GameInfo.UserInfo.story[lastStory.ToString()].wish.Contains(StaticDatar.GetSingle().m_storyWish_list[StaticDatar.GetSingle().m_storyWish_list.Count - 1].id);
            return false;
        }
    }

    public NetworkFrame.RiskMsgStageFast CurrentFastData;

    /// <summary>
    /// The lists are filled before GetNextStage is called, because GetNextStage searches
    /// m_normal_stage_list.
    /// </summary>
    public void Init(CheckinMsg checkinMsg)
    {
        curWishStory = 0;
        StageStates.Clear();
        StroyInfos.Clear();
        stageTable.Clear();
        m_normal_story_list.Clear();
        m_normal_stage_dic.Clear();
		m_normal_stage_list.Clear();
        for (int i = 0; i < StaticDatar.G.m_story_list.Count; i++)
        {
            JDstory story = StaticDatar.G.m_story_list[i];
            m_normal_story_list.Add(story.id);
            m_normal_stage_dic.Add(story.id, new List<int>());
        }
        for (int i = 0; i < StaticDatar.G.m_stage_list.Count; i++)
        {
            JDstage stage = StaticDatar.G.m_stage_list[i];
            // Stages whose story is 100 stay out of the normal lists and the chapter map, though
            // StageTable and the opening loop below still see them.
            if (stage.story == 100)
                continue;
            JDstory story = StaticDatar.G.m_story_dic[stage.story];
            
            if (m_normal_stage_dic.ContainsKey(stage.story))
            {
                m_normal_stage_dic[stage.story].Add(stage.id);
            }
            m_normal_stage_list.Add(stage.id);
        }

        // StageStates was just cleared, so key 0 is always added; isLock then treats a
        // prerequisite of 0 as met.
        if (StageStates.Count == 0)
        {
            StageStates.Add(0, new StageState());
        }

        // Default for an account with no clears: the first stage of the first chapter. This needs
        // at least one chapter with one stage.
        TopNormStageID = m_normal_stage_dic[m_normal_story_list[0]][0];
        // With a passed stage, the top becomes the one after it; at the final stage GetNextStage
        // returns the same id, so TopNormStageID equals step[0].
        if (checkinMsg.data.step[0] > 0)
        {
            TopNormStageID = GetNextStage(checkinMsg.data.step[0]);
        }

        CurrentStageID = TopNormStageID;


        // Every static stage with an id below the top is opened; e.g. step[0]=1005 gives top 1006
        // and opens ids below 1006 but not 1006 itself. Only when the top equals step[0], meaning
        // the final stage is cleared, is every remaining stage opened too. This relies on stage
        // ids rising in play order.
        for (int i = 0; i < StaticDatar.G.m_stage_list.Count; i++)
        {
            JDstage item = StaticDatar.G.m_stage_list[i]; ;
            //正常关卡，开启已PASS和当前挑战关卡
            if (item.id < TopNormStageID)
            {
                StageStates.Add(item.id, new StageState());
            }
            //最高正常挑战关卡为最高pass级，则当前挑战关卡开启
            else if (TopNormStageID == checkinMsg.data.step[0])
            {
                StageStates.Add(item.id, new StageState());
            }

        }
    }

    //是否通关了某个剧情
    public bool isPassStory(int story_id)
    {
        // The passed chapter is the highest passed stage's chapter when that stage is at or past
        // the second entry of the chapter's stage field, otherwise the chapter id minus one. E.g.
        // field [3001, 3010] with passid 3005 gives 2, so isPassStory(2) is true and
        // isPassStory(3) is false.
        int pass_story_id = -1;
        int passid = TopPassStageID;
        if (passid == 0)
            return false;

        int storyid = StaticDatar.GetSingle().m_stage_dic[passid].story;
        if (passid >= StaticDatar.GetSingle().m_story_dic.GetElement(storyid).stage[1])
        {
            pass_story_id = storyid;
        }
        else
        {
            pass_story_id = storyid - 1;
        }
        return pass_story_id >= story_id; 
    }
    


    /// <summary>
    /// Any stage with a state counts, including key 0 and stages opened in Init or by
    /// RefreshStoryInfo.
    /// </summary>
    public bool IsPass(int _stage_id)
    {
        return StageStates.ContainsKey(_stage_id);
    }
    /// <summary>
    /// True once the last normal stage is the top, whether or not it has been cleared.
    /// </summary>
    public bool AllPass()
    {
        if (m_normal_stage_list[m_normal_stage_list.Count-1] == TopNormStageID)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Returns 0 for a stage or chapter missing from static data, and the same id for the last
    /// normal stage. A stage outside the normal list gets IndexOf -1, so the first normal stage
    /// comes back.
    /// </summary>
    public int GetNextStage(int _stage_id)
    {
        if(!StaticDatar.G.m_stage_dic.ContainsKey(_stage_id))
        {
            return 0;   
        }
        JDstage stage = StaticDatar.G.m_stage_dic[_stage_id];
        if (!StaticDatar.G.m_story_dic.ContainsKey(stage.story))
        {
            return 0;
        }
        JDstory story = StaticDatar.G.m_story_dic[stage.story];

        int index = m_normal_stage_list.IndexOf(_stage_id);
        if (index < m_normal_stage_list.Count-1)
        {
            return m_normal_stage_list[index + 1];
        }
        return _stage_id;
    }
    //第几章第几关
    public string IndexStr()
    {
        // One-based chapter and stage positions, e.g. the third stage of the second chapter gives
        // "2-3".
        return (GetCurStoryIndex() + 1) + "-" + (GetStageIndexInStroy(CurrentStageID) + 1);
    }
    public string GetStageIndexStr(int _stage_id)
    {
        return (GetStroyIndexFromStageId(_stage_id) + 1) + "-" + (GetStageIndexInStroy(_stage_id) + 1);
    }
    //获得该关卡在当前章中的第几关
    public int GetStageIndexInStroy(int _stage_id)
    {
        int strory_id = GetStroyIdFromStageId(_stage_id);
       // Throws for a chapter missing from m_normal_stage_dic.
       return m_normal_stage_dic[strory_id].IndexOf(_stage_id);
    }
    //获得该关卡的章ID
    public int GetStroyIdFromStageId(int _stage_id)
    {
        return StaticDatar.G.m_stage_dic[_stage_id].story;
    }
    //获得该关卡的章下标
    public int GetStroyIndexFromStageId(int _stage_id)
    {
        int strory_id = StaticDatar.G.m_stage_dic[_stage_id].story;
        // -1 when the chapter is not in the normal chapter list.
        return m_normal_story_list.IndexOf(strory_id);
    }

    public bool IsTopStage(int _stage_id)
    {
        if (_stage_id == TopNormStageID)
        {
            return true;
        }
        return false;
    }
    //通关之后刷新
    public void UpdateStage(int _star)
    {
        // Only a win with stars advances. The top rises only when the new stage is beyond it, so a
        // replay never lowers it: with top 1006, winning 1003 selects 1004 and keeps the top,
        // while winning 1006 makes both 1007.
        if (_star > 0)
        {
            LastFightStageID = CurrentStageID;
            CurrentStageID = GetNextStage(CurrentStageID);
            if (CurrentStageID > TopNormStageID)
            {
                TopNormStageID = CurrentStageID;
            }

        }
    }
    //消耗一次打关次数

    public void TakeNumCost()
	{
		// A stage played for the first time gets a new row [id, 1, 0]; otherwise its play count is
		// raised in place.
		bool isTaken =false;
		if(GameInfo.UserInfo.record!=null){
		    for (int i = 0; i < GameInfo.UserInfo.record.stage.Count; i++)
		    {
		        if (GameInfo.UserInfo.record.stage[i][0] == Single<RiskState>.Instance.CurrentStageID)
		        {
		            isTaken =true;
		            GameInfo.UserInfo.record.stage[i][1]++;
		            break;
		        }
		    }
		}
        if (!isTaken)
        {
            List<int> _newFighthistory = new List<int>();
            _newFighthistory.Add(Single<RiskState>.Instance.CurrentStageID);
            _newFighthistory.Add(1);
            _newFighthistory.Add(0);
            GameInfo.UserInfo.record.stage.Add(_newFighthistory);
        }
    }

    public int GetTopStoryIndex()//获取最高通关章节下标
    {
        return m_normal_story_list.IndexOf(StaticDatar.G.m_stage_dic[TopNormStageID].story);
    }

    //获取当前选中章节下标
    public int GetCurStoryIndex()
    {
        return m_normal_story_list.IndexOf(GetCurStoryId());
    }

    public void StepStoryById(int storyID)
    {
        // Selects the chapter's first stage; throws for a chapter missing from the map.
        CurrentStageID = m_normal_stage_dic[storyID][0];
    }

    //选章按钮
    public void StepStory(bool _right)
    {
        // Moves one chapter to either side; callers must keep the new index inside the chapter
        // list or the list index throws.
        int _StoryIndex = 0;
        if (_right)
        {
            _StoryIndex = GetCurStoryIndex() + 1;
        }
        else
        {
            _StoryIndex = GetCurStoryIndex() - 1;
        }
        int _nextStory = m_normal_story_list[_StoryIndex];
        CurrentStageID = m_normal_stage_dic[_nextStory][0];
    }

    public int GetStoryListNum()
    {
        return m_normal_story_list.Count;
    }

  
    //通过当前ID获得当前剧情
    public int GetCurStoryId()
    {
        return StaticDatar.G.m_stage_dic[CurrentStageID].story;
    }
    public JDstory GetCurStory()
    {
        return StaticDatar.GetSingle().m_story_dic[GetCurStoryId()];
    }

    //获得当前关卡重置上限次数
    public int GetResetNumVip(int _stage_id)
    {
        int cur_reset_num = GetStageResetNum(_stage_id);
        int _vip = 0;
        for (int i = 0; i < StaticDatar.G.m_vip_list.Count; i++)
        {
            if (StaticDatar.G.m_vip_list[i].stage0 > cur_reset_num)
            {
                _vip = i;
                break;
            }
        }
        return _vip;
    }

    public bool IsResetMax(int _stage_id)
    {
        // The limit is the allowance of the last VIP entry, whatever the player's own level.
        int cur_reset_num = GetStageResetNum(_stage_id);
        int max_num = cur_reset_num;
        max_num = StaticDatar.G.m_vip_list[StaticDatar.G.m_vip_list.Count - 1].stage0; 

        if (cur_reset_num >= max_num)
            return true;
        else
            return false;
    }
    public bool IsCanReset(int _stage_id,int _vip)
    {
        int cur_reset_num = GetStageResetNum(_stage_id);
        int max_num = cur_reset_num;
        // The limit comes from the VIP entry at the given index.
        max_num = StaticDatar.G.m_vip_list[_vip].stage0;
        if (cur_reset_num < max_num)
            return true;
        else
            return false;
    }
    //获得当前关卡重置次数
    public int GetStageResetNum(int _stage_id)
    {
        // Returns the third entry of the stage's row. A two-entry row gets a zero appended so
        // AddStageResetNum can later index it, and the search goes on to return 0; a stage with no
        // row also gives 0.
        for(int i = 0 ;i < GameInfo.UserInfo.record.stage.Count;i++)
        {
            var list = GameInfo.UserInfo.record.stage[i];
            if(list[0]== _stage_id)
            {
                if(list.Count > 2)
                    return list[2];
                 else
                    list.Add(0);
            }
        }
        return 0;
    }
    //重置当前关卡次数
    public void ResetStage(int _stage_id)
    {
        // Clears only the play count; the reset counter is raised separately by AddStageResetNum.
        for (int i = 0; i < GameInfo.UserInfo.record.stage.Count; i++)
        {
            var list = GameInfo.UserInfo.record.stage[i];
            if (list[0] == _stage_id)
            {
                list[1] = 0;
            }
        }
    }
    public void AddStageResetNum(int _stage_id)
    {
        for (int i = 0; i < GameInfo.UserInfo.record.stage.Count; i++)
        {
            var list = GameInfo.UserInfo.record.stage[i];
            if (list[0] == _stage_id)
            {
                // Needs a third entry, which TakeNumCost or GetStageResetNum supplies.
                list[2]++;
            }
        }
    }
    public int GetStageResetCost(int _stage_id)
    {
        int cur_reset_num = GetStageResetNum(_stage_id);
        // The price is indexed by resets done, so after two resets entry 2 is charged; it throws
        // once the count runs past the cost list.
        return StaticDatar.GetSingle().m_stageReset_list[cur_reset_num].sub;
    }

    public int GetStageResetTotal(int _vip)
    {
        // Looked up in the VIP dictionary by level, not by list position as the methods above do.
        return StaticDatar.G.m_vip_dic[_vip].stage0;
    }



    public Dictionary<int, List<JDstage>> StageTable
    {
        get 
        {
            // Lazily groups all static stages, including story 100, by chapter in static order;
            // Init clears it, so the next access rebuilds it.
            if (stageTable.Count == 0)
            {
                foreach (JDstage itemInfo in StaticDatar.GetSingle().m_stage_list)
                {
                    if (!stageTable.ContainsKey(itemInfo.story))
                    {
                        stageTable[itemInfo.story] = new List<JDstage>();
                    }
                    stageTable[itemInfo.story].Add(itemInfo);
                }
            }
            return stageTable; 
        }
    }

    //Boss逻辑
    public bool isBoss(int stage_id)
    { 
        JDstage itemInfo = StaticDatar.GetSingle().m_stage_dic[stage_id];
        return itemInfo.boss == 1;
    }
    //isLock for stages.
    public bool isLock(int stage_id)
    {
        // Locked unless both prerequisite ids in limit have states; a prerequisite of 0 is met
        // through the key Init adds.
        return (!StageStates.ContainsKey(StaticDatar.GetSingle().m_stage_dic[stage_id].limit[0])) || (!StageStates.ContainsKey(StaticDatar.GetSingle().m_stage_dic[stage_id].limit[1]));
    }
    public int isLevelLock(int stage_id)
    {
        // Returns the required level while the player is below it, else 0.
        if (GameInfo.UserInfo.Level < StaticDatar.GetSingle().m_stage_dic[stage_id].ulv)
        {
            return StaticDatar.GetSingle().m_stage_dic[stage_id].ulv;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// The level gate comes first; below the top every stage may be entered, the top only when its
    /// prerequisites are open, and anything beyond the top never.
    /// </summary>
    public bool StageCanEnter(int _stage_id)
    {
        JDstage data = StaticDatar.G.m_stage_dic.GetElement(_stage_id);
        if (data.ulv > GameInfo.UserInfo.Level)
        {
            return false;
        }
        if (_stage_id < TopNormStageID)
        {
            return true;
        }
        if (IsTopStage(_stage_id))
        {
            return !isLock(_stage_id);
        }

        return false;
    }

    public int GetStagePlayNum(int _stage_id)
    {
        for (int i = 0; i < GameInfo.UserInfo.record.stage.Count; i++)
        {
            List<int> battleRecord = GameInfo.UserInfo.record.stage[i];
            if (battleRecord[0] == _stage_id)
            {
                // The play count is the second entry of the row; a stage with no row gives 0.
                return battleRecord[1];
            }
        }
        return 0;
    }

    public void RefreshStoryInfo(int storyId, CallBack cb)
    {
        // Each chapter is fetched once; cached chapters run the callback at once, without a
        // request.
        if (!Single<RiskState>.Instance.StroyInfos.ContainsKey(storyId))
        {
            NetworkArgument arg = new NetworkArgument();
            arg.AddParam("$id", (string)GameInfo.Cookie);
            arg.AddParam("id", storyId.ToString());

            NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_RISK_STAGE_INFO, arg, delegate(uint msgId, object msg)
            {   
                RiskMsgGetInfo message = msg as RiskMsgGetInfo;

                RiskMsgInfo info = message.data;

                for (int i = 0; i < message.data.stage.Count; i++)
                {
                    Stage stage = message.data.stage[i];
                    // Stages the server reports with v above zero are opened if not already
                    // present.
                    if (stage.v > 0)
                    {
                        if (!Single<RiskState>.Instance.StageStates.ContainsKey(stage.k))
                        {
                            Single<RiskState>.Instance.StageStates.Add(stage.k, new StageState());
                        }
                    }
                }
                // The result is cached before the callback so the callback can read it through
                // StroyInfos or CheckNotification.
                Single<RiskState>.Instance.StroyInfos[storyId] = info;
                cb();
            });



        }
        else
        {
            cb();
        }
    }
}

public class RiskUnit : MonoBehaviour
{
    public UILabel IndexLabel;
    public UILabel NameLabel;
    public GameObject node;
    public Transform parent;

    List<GQNode> nodes = new List<GQNode>();


    void Awake()
    {
        parent = transform;
        // Eight instances of the node template are made under this transform and kept in nodes.
        for (int i = 0; i < 8; i++)
        {
            GameObject go = Single<UIHandler>.Instance.Instantiate(node, parent);
            nodes.Add(go.GetComponent<GQNode>());
        }
    }

    public void SetInfo(int story_id)
    {
    }
}
public class StarStateUnit : MonoBehaviour
{
    public UISprite[] StarSprite;
    public UILabel TipLabel;
    string tip;

    public void SetInfo(int _star,string _tip)
    {
        // The first _star sprites are lit and the rest hidden; with three sprites, a star value of
        // 2 lights two, a value of 5 lights all three, and 0 or less lights none.
        for (int i = 0; i < StarSprite.Length; i++)
        {
            if (i < _star)
            {
                StarSprite[i].enabled = true;
            }
            else
            {
                StarSprite[i].enabled = false;
            }
        }
        TipLabel.text = _tip;
    }
}


public class WishGiftNode : Node
{
    public UILabel gk_label;

    public UISprite TitleBg, Bg;

    public UILabel BtnLabel;
    public GameObject Btn;

    public UILabel received;

    public Transform root;
    private JDstoryWish wish;

    public GameObject tipInfo;

    List<ItemView> items = new List<ItemView>();

    /// <summary>
    /// Relies on SetInfo having set wish first; the wish id is sent with the StoryWishEvent.
    /// </summary>
    public void OnReceive()
    {
        Single<EventManager>.Instance.SendEvent<int>("StoryWishEvent", wish.id);
    }

    public override void SetInfo(object data)
    {
        wish = data as JDstoryWish;
        // Shows the chapter and the limit modulo 100; e.g. story 3 with limit 3005 gives "3-5".
        gk_label.text = wish.story + "-" + (wish.limit % 100);

        Go.name = "WishNode_" + wish.id;
        // The wish counts as claimed when the user's record for its chapter lists the wish id; the
        // button is then hidden and the received mark shown.
        if (GameInfo.UserInfo.story.ContainsKey(wish.story.ToString()) && GameInfo.UserInfo.story.GetElement(wish.story.ToString()).wish.Contains(wish.id))
        {
            Btn.SetActive(false);
            received.enabled = true;
            TitleBg.color = Bg.color = Utility.GetUIColor(Utility.QualityColor.QC_Green);
        }
        else
        {
            // Unclaimed wishes are claimable once the highest passed stage id reaches the limit
            // id, which turns them green and shows the tip; otherwise they stay blue.
            if (Single<RiskState>.Instance.TopPassStageID >= wish.limit)
            {
                BtnLabel.text = Localization.Get(4872);
                tipInfo.SetActive(true);
                TitleBg.color = Bg.color = Utility.GetUIColor(Utility.QualityColor.QC_Green);
            }
            else
            {
                BtnLabel.text = Localization.Get(4873);
                tipInfo.SetActive(false);
                TitleBg.color = Bg.color = Utility.GetUIColor(Utility.QualityColor.QC_Blue);
            }
            Btn.SetActive(true);
            received.enabled = false;
        }

        List<ItemModel> list = new List<ItemModel>();
        // Each item group expands into its item models before layout.
        foreach (var item in wish.item)
        {
            list.AddRange( InventoryController.ItemGroupContent(item,true));
        }

        int i = 0;
        for (; i < list.Count; i++)
        {
            // Views are pooled: new ones are made only when the list outgrows the pool, each
            // placed under root with a drag-scroll component so dragging an item scrolls its
            // panel.
            if (items.Count <= i)
            {
                items.Add(Single<UIHandler>.Instance.GetUnitInstance("ItemUnitWithoutOp").GetComponent<ItemView>());
                items[i].CachedTrans.parent = root;
                items[i].gameObject.AddComponent<UIDragScrollView>();
            }


            items[i].gameObject.SetActive(true);
            items[i].Initialize(list[i]);
            items[i].CachedTrans.localScale = Vector3.one * 0.8f;
            // Items sit 75 units apart at 0.8 scale, so the third item (i = 2) lands at x = 150.
            items[i].CachedTrans.localPosition = Vector3.right * (float)i * 75;
        }
        // Pooled views beyond the current item count are hidden, not destroyed, for reuse.
        for (; i < items.Count; i++)
        {
            items[i].gameObject.SetActive(false);
        }
    }
}
