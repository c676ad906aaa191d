/*
 * Builds and shows one skill slot. The SkillNodeModel Initialize overloads fill the model from the
 * global user or from a given user record. Each one resolves a rune, uses the rune's position to
 * pick the matching skill variant from SkillHelper.Table, and derives lock state, unlock levels,
 * name and icon, where "-" stands for no icon. TrainSkillView.Refresh reads the model. It shows
 * either a locked slot with its unlock level, or an unlocked slot with its level, icon and rune
 * sprite, and it loads icons through a callback.
 */
using UnityEngine;
using System;
using GameCore;
using static UIComponentAttribute;
using ResourceLoad;

public class SkillNodeModel : SelectableModel
{
    public TalentNodeStyle Style;

    public bool ShowRune;

    public int SkillId;
    public int Level;

    public int UnlockedLv;
    public int UnlockedSkillLv;
    public string Icon;
    public bool IsLocked;
    public string Name;

    public int RuneId;
    public int RunePos;
    public JDNSkillSub SkillInfo;


    /// <summary>
    /// Takes the rune id from the caller instead of the user's equipped rune; otherwise it works
    /// like the two-argument overload.
    /// </summary>
    public void Initialize(int skillId, int pos, int runeId)
    {
        RunePos = pos;
        Style = TalentNodeStyle.Border;
        ID = skillId;
        SkillId = skillId;
        IsLocked = SkillHelper.IsLocked(GameInfo.UserInfo.Occupation, pos);
        UnlockedLv = SkillHelper.UnlockedLv(GameInfo.UserInfo.Occupation, pos);
        RuneId = runeId;
        Level = GameInfo.UserInfo.GetSkillLevel(SkillId);

        // A rune id missing from m_NSkillFw_dic, including 0, gives rune position 0, so the
        // variant whose r_p is 0 is looked up. SkillInfo stays null when the table has no entry
        // for skillId.
        int runePos = StaticDatar.G.m_NSkillFw_dic.ContainsKey(RuneId)
            ? StaticDatar.G.m_NSkillFw_dic[RuneId].pos
            : 0;
        SkillInfo = SkillHelper.Table.ContainsKey(skillId)
            ? SkillHelper.Table.GetElement(skillId).Coll.Find(skill => skill.r_p == runePos)
            : null;
        // The skill level the rune requires, or 0 when the rune id is not in the table.
        UnlockedSkillLv = StaticDatar.G.m_NSkillFw_dic.ContainsKey(RuneId)
            ? StaticDatar.G.m_NSkillFw_dic[RuneId].skill.lv
            : 0;
        // A position that is open can still be locked by the rune: it stays locked while the
        // current skill level is below the rune's required level. For example, skill level 2 with
        // a rune needing 3 is locked, and level 3 is not.
        if (!IsLocked)
        {
            IsLocked = GameInfo.UserInfo.GetSkillLevel(SkillId) < UnlockedSkillLv;
        }
        Name = SkillInfo != null ? SkillInfo.n : string.Empty;
        // "-" marks a missing icon; TrainSkillView checks for it before loading any texture.
        Icon = SkillInfo != null ? SkillInfo.i.ToString() : "-";
    }

    /// <summary>
    /// Uses the user's equipped rune for this skill as the rune id.
    /// </summary>
    public void Initialize(int skillId, int pos)
    {

        RunePos = pos;
        Style = TalentNodeStyle.Border;
        ID = skillId;
        SkillId = skillId;
        IsLocked = SkillHelper.IsLocked(GameInfo.UserInfo.Occupation, pos);
        UnlockedLv = SkillHelper.UnlockedLv(GameInfo.UserInfo.Occupation, pos);
        RuneId = GameInfo.UserInfo.GetEquipedRuneId(skillId);
        Level = GameInfo.UserInfo.GetSkillLevel(SkillId);

        int runePos = StaticDatar.G.m_NSkillFw_dic.ContainsKey(RuneId)
            ? StaticDatar.G.m_NSkillFw_dic[RuneId].pos
            : 0;
        SkillInfo = SkillHelper.Table.ContainsKey(skillId)
            ? SkillHelper.Table.GetElement(skillId).Coll.Find(skill => skill.r_p == runePos)
            : null;
        UnlockedSkillLv = StaticDatar.G.m_NSkillFw_dic.ContainsKey(RuneId)
            ? StaticDatar.G.m_NSkillFw_dic[RuneId].skill.lv
            : 0;
        if (!IsLocked)
        {
            IsLocked = GameInfo.UserInfo.GetSkillLevel(SkillId) < UnlockedSkillLv;
        }
        Name = SkillInfo != null ? SkillInfo.n : string.Empty;
        Icon = SkillInfo!= null? SkillInfo.i.ToString():"-";
    }

    /// <summary>
    /// Derives the slot position from the skill id and then delegates; the delegate assigns RunePos
    /// again.
    /// </summary>
    public void Initialize(int skillId)
    {
        int pos = SkillHelper.SkillPos(skillId);
        RunePos = pos;
        Initialize(skillId, pos);
    }

    /// <summary>
    /// Builds a display-only node from a given skill entry. All ids are 0, it is never locked, and
    /// the level is fixed at 1, so no user state is read. RunePos and ShowRune keep their previous
    /// values. A null entry gives an empty name and a "-" icon.
    /// </summary>
    public void Initialize(JDNSkillSub skillInfo)
    {
        Style = TalentNodeStyle.Border;
        ID = 0;
        SkillId = 0;
        IsLocked = false;
        UnlockedLv = 0;
        UnlockedSkillLv = 0;
        RuneId = 0;
        Level = 1;
        SkillInfo = skillInfo;
        Name = skillInfo != null ? skillInfo.n : string.Empty;
        Icon = skillInfo != null ? skillInfo.i.ToString() : "-";
    }

    /// <summary>
    /// Reads everything from the passed user record instead of the global user, and leaves the
    /// rune's level requirement out of IsLocked.
    /// </summary>
    public void Initialize(UserData userInfo, int skillId)
    {
        int pos = SkillHelper.SkillPos(skillId);
        RunePos = pos;
        Style = TalentNodeStyle.Border;
        ID = skillId;
        SkillId = skillId;
        // Locked when the slot unlocks above the user's level. For example, unlock level 20
        // against user level 18 is locked, while equal levels are open.
        IsLocked = SkillHelper.UnlockedLv(userInfo.Occupation, pos) > userInfo.Level;
        UnlockedLv = SkillHelper.UnlockedLv(userInfo.Occupation, pos);
        RuneId = userInfo.GetEquipedRuneId(skillId);
        Level = userInfo.GetSkillLevel(SkillId);

        int runePos = StaticDatar.G.m_NSkillFw_dic.ContainsKey(RuneId)
            ? StaticDatar.G.m_NSkillFw_dic[RuneId].pos
            : 0;
        SkillInfo = SkillHelper.Table.ContainsKey(skillId)
            ? SkillHelper.Table.GetElement(skillId).Coll.Find(skill => skill.r_p == runePos)
            : null;
        UnlockedSkillLv = StaticDatar.G.m_NSkillFw_dic.ContainsKey(RuneId)
            ? StaticDatar.G.m_NSkillFw_dic[RuneId].skill.lv
            : 0;
      
        Name = SkillInfo != null ? SkillInfo.n : string.Empty;
        Icon = SkillInfo != null ? SkillInfo.i.ToString() : "-";
    }
}

/// <summary>
/// UI fields are bound by name through UIComponent attributes. The fields that Refresh checks for
/// null are treated as optional.
/// </summary>
public class TrainSkillView : SelectableView
{
    [UIComponent("Lock", E_KeyType.Name, true)]
    public GameObject mLockObject;

    [UIComponent("LimitLabel", E_KeyType.Name, true)]
    public UILabel mLimitLabel;

    [UIComponent("Bg", E_KeyType.Name, true)]
    public GameObject mBgObject;

    [UIComponent("IconTexture", E_KeyType.Name, true)]
    public UITexture mIconTexture;

    [UIComponent("Select", E_KeyType.Name, true)]
    public GameObject mSelectObject;

    [UIComponent("Rune", E_KeyType.Name, true)]
    public GameObject mRuneObject;

    [UIComponent("lv", E_KeyType.Name, true)]
    public GameObject mLvObj;

    [UIComponent("LvLabel", E_KeyType.Name, true)]
    public UILabel mLvLabel;

    [UIComponent("BallSprite", E_KeyType.Name, true)]
    public GameObject mBallObject;


    [UIComponent("RuneSprite", E_KeyType.Name, true)]
    public UISprite mRuneSprite;

    [UIComponent("Line", E_KeyType.Name, true)]
    Transform mLine;

    [UIComponent("LvLimitHeadLabel", E_KeyType.Name, true)]
    public UILabel mLvLimitHeadLabel;

    Color mGrayColor = new Color(0.0f, 1.0f, 1.0f);

    public SkillNodeModel Data
    {
        get { return m_data as SkillNodeModel; }
    }

    public override void Refresh()
    {
        base.Refresh();

        // Recomputes the position lock from the global user instead of using Data.IsLocked, which
        // can also include the rune rule. It decides which number the label shows: the unlock
        // level when the position is locked, otherwise the rune's required skill level.
        bool isLocked = SkillHelper.IsLocked(GameInfo.UserInfo.Occupation, Data.RunePos);

        mLimitLabel.text = isLocked ? Data.UnlockedLv.ToString() : Data.UnlockedSkillLv.ToString();

        mSelectObject.SetActive(Data.IsSelected);

        // The branch follows Data.IsLocked as set by whichever Initialize overload filled the
        // model.
        if (Data.IsLocked)
        {
            if (mBgObject != null) mBgObject.SetActive(true);
            mLockObject.SetActive(true);
            mIconTexture.gameObject.SetActive(Data.Icon != "-");
            mIconTexture.color = Color.gray;
            if (Data.Icon != "-")
            {
                Single<ResourceLoad.TextureHandler>.Instance.LoadSkillIcon(Data.Icon, (texture) =>
                {
                    mIconTexture.mainTexture = texture;
                });
            }
            if (mLvLimitHeadLabel != null)
            {
                mLvLimitHeadLabel.gameObject.SetActive(!isLocked);
            }

            // Shifts mLine so that the center of its widgets' bounds sits at the parent origin.
            // For example, a bounds center at x=12 places mLine at x=-12.
            Bounds rBounds = NGUIMath.CalculateRelativeWidgetBounds(mLine);
            mLine.localPosition = Vector3.right * -rBounds.center.x;// center x.
            mRuneObject.SetActive(false);
        }
        else
        {
            // The background shows only for the Border style.
            if (mBgObject != null) mBgObject.SetActive(Data.Style == TalentNodeStyle.Border);
            mLockObject.SetActive(false);
            mIconTexture.gameObject.SetActive(Data.Icon != "-");
            mIconTexture.color = Color.white;
            
            if (Data.Icon != "-")
            {
                Single<ResourceLoad.TextureHandler>.Instance.LoadSkillIcon(Data.Icon, (texture) =>
                {
                    mIconTexture.mainTexture = texture;
                });
            }
            
            // With RuneId 0, the ball, the rune sprite and the rune object are all hidden.
            if (Data.RuneId == 0)
            {
                mBallObject.SetActive(false);
                mRuneSprite.gameObject.SetActive(false);
                mRuneObject.SetActive(false);
                
            }
            else
            {
                // The rune panel follows ShowRune, which none of the Initialize overloads set; the
                // ball and sprite always show when a rune id is set.
                mRuneObject.SetActive(Data.ShowRune);
               
                mBallObject.SetActive(true);
                mRuneSprite.gameObject.SetActive(true);
                string iconName = StaticDatar.G.m_NSkillFw_dic.ContainsKey(Data.RuneId)
                    ? StaticDatar.G.m_NSkillFw_dic[Data.RuneId].icon
                    : string.Empty;
                // Rune ids not in the table, and empty icon names, fall back to the default sprite
                // name.
                if (string.IsNullOrEmpty(iconName)) iconName = "fuwen01";
                mRuneSprite.spriteName = iconName;
            }
        }

        // The level widgets are optional and hide on locked slots.
        if (mLvObj != null)
        {
            mLvObj.SetActive(!Data.IsLocked);
        }

        if (mLvLabel != null)
        {
            mLvLabel.text = Data.Level.ToString();
        }

    }
}
