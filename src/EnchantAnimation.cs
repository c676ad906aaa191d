/*
 * Animates one enchant attempt and supplies static helpers for enchant data. Play places three
 * Bezier points (the chosen spell, the part sprite, and either a destination slot or a spot below
 * the part on failure). It then starts a success or fail animation and shows a click blocker, and
 * Update moves the spell's icon along mCurve between FlyDelay and FlyTime. When the first
 * animation ends or the blocker is clicked, OnAnim plays an end animation whose callback,
 * OnFinish, resets the icon and sends EnchantRefresh. SourceIndex and DestinationIndex must be set
 * before Play, and a negative DestinationIndex marks a failure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnchantAnimation : MonoBehaviour
{
    /// <summary>
    /// Filled in Awake in the order Slot1 to Slot10 and Spell1 to Spell5, so DestinationIndex
    /// indexes slots 0 to 9 and SourceIndex indexes spells 0 to 4.
    /// </summary>
    List<GameObject> mSlotObjList = new List<GameObject>();
    List<GameObject> mSpellObjList = new List<GameObject>();
    /// <summary>
    /// Each UIComponent field is filled by UIComponentAttribute.InitComponents in Awake, keyed by
    /// the given name.
    /// </summary>
    [UIComponent("Curve", UIComponentAttribute.E_KeyType.Name, true)]
    BezierCurve mCurve;
    [UIComponent("Point 0", UIComponentAttribute.E_KeyType.Name, true)]
    BezierPoint mPoint0;
    [UIComponent("Point 1", UIComponentAttribute.E_KeyType.Name, true)]
    BezierPoint mPoint1;
    [UIComponent("Point 2", UIComponentAttribute.E_KeyType.Name, true)]
    BezierPoint mPoint2;
    [UIComponent("Slot1", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mSlot1;
    [UIComponent("Slot2", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mSlot2;
    [UIComponent("Slot3", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mSlot3;
    [UIComponent("Slot4", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mSlot4;
    [UIComponent("Slot5", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mSlot5;
    [UIComponent("Slot6", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mSlot6;
    [UIComponent("Slot7", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mSlot7;
    [UIComponent("Slot8", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mSlot8;
    [UIComponent("Slot9", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mSlot9;
    [UIComponent("Slot10", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mSlot10;
    [UIComponent("Spell1", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mSpell1;
    [UIComponent("Spell2", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mSpell2;
    [UIComponent("Spell3", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mSpell3;
    [UIComponent("Spell4", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mSpell4;
    [UIComponent("Spell5", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mSpell5;
    [UIComponent("UI_EnchantPage_shibai", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mFailObj;
    [UIComponent("UI_EnchantPage_choice", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mRandomOne;
    [UIComponent("UI_EnchantPage_final", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mReplaceOne;
    [UIComponent("UI_EnchantPage_zhongxin", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mCenterObj;
    [UIComponent("xuanze", UIComponentAttribute.E_KeyType.Name, true)]
    ParticleSystem mArrawParticle;
    [UIComponent("UI_EnchantPage_zhongxin_putong", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mCenterNormalObj;
    [UIComponent("xuanze_putong", UIComponentAttribute.E_KeyType.Name, true)]
    ParticleSystem mArrawParticleNormal;
    [UIComponent("PartSprite", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mPartSpriteObj;
    [UIComponent("SuccessfulAnim", UIComponentAttribute.E_KeyType.Name, true)]
    UIAnimController mSuccessfulAnim;
    [UIComponent("FailAnim", UIComponentAttribute.E_KeyType.Name, true)]
    UIAnimController mFailAnim;
    [UIComponent("NormalSuccessfulAnim", UIComponentAttribute.E_KeyType.Name, true)]
    UIAnimController mNormalSuccessfulAnim;
    [UIComponent("NormalFailAnim", UIComponentAttribute.E_KeyType.Name, true)]
    UIAnimController mNormalFailAnim;
    [UIComponent("SuccessfulEndAnim", UIComponentAttribute.E_KeyType.Name, true)]
    UIAnimController mSuccessfulEndAnim;
    [UIComponent("FailEndAnim", UIComponentAttribute.E_KeyType.Name, true)]
    UIAnimController mFailEndAnim;
    [UIComponent("BlockerSprite", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mBlocker;
    /// <summary>
    /// SourceIndex picks the spell whose icon flies; DestinationIndex picks the target slot, and
    /// any negative value means the attempt failed.
    /// </summary>
    public int SourceIndex;
    public int DestinationIndex;
    /// <summary>
    /// Times are in seconds of mElapsed, counted from Play on success: the icon waits until
    /// FlyDelay, then flies until FlyTime, and PartOneTime is the fraction of that flight spent on
    /// the first half of the curve.
    /// </summary>
    public float FlyTime = 10.0f;
    public float PartOneTime = 0.75f;
    public float FlyDelay = 3.0f;
    /// <summary>
    /// Degrees added to the arrow start rotation, used only when the animation is skipped.
    /// </summary>
    public float RotationOffset = -3.0f;

    public Vector3 BigScale = new Vector3(1.5f, 1.5f, 1.5f);
    public Vector3 SmallScale = new Vector3(0.7f, 0.7f, 0.7f);
    public bool IsNormal = false;

    /// <summary>
    /// Arrow start angle in degrees for each of the five spell sources, indexed by SourceIndex.
    /// </summary>
    List<int> ArrawRotation = new List<int>() { -90, -45, 10, 65, 115 };
    /// <summary>
    /// MoveTrans is the IconSprite transform of the source spell's EnchantNode, found in Play; the
    /// two effect objects are its sun and moon children.
    /// </summary>
    Transform MoveTrans;
    GameObject MoveEffectObj1;
    GameObject MoveEffectObj2;

    /// <summary>
    /// A value at or above FlyTime keeps Update's flight branch idle until Play resets it to 0.
    /// </summary>
    float mElapsed = 10.0f;
    bool mAnimEnd = false;

    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        mSlotObjList.Add(mSlot1);
        mSlotObjList.Add(mSlot2);
        mSlotObjList.Add(mSlot3);
        mSlotObjList.Add(mSlot4);
        mSlotObjList.Add(mSlot5);
        mSlotObjList.Add(mSlot6);
        mSlotObjList.Add(mSlot7);
        mSlotObjList.Add(mSlot8);
        mSlotObjList.Add(mSlot9);
        mSlotObjList.Add(mSlot10);
        mSpellObjList.Add(mSpell1);
        mSpellObjList.Add(mSpell2);
        mSpellObjList.Add(mSpell3);
        mSpellObjList.Add(mSpell4);
        mSpellObjList.Add(mSpell5);
        // Brought in line with FlyTime as set on the component, so nothing flies before Play.
        mElapsed = FlyTime;
        mCenterObj.SetActive(false);
        mCenterNormalObj.SetActive(false);
        mFailObj.SetActive(false);
        mRandomOne.SetActive(false);
        mReplaceOne.SetActive(false);
        // The blocker turns clicks during playback into a skip; it is shown from Play until
        // OnFinish.
        UIEventListener.Get(mBlocker).onClick = OnSkip;
        mBlocker.SetActive(false);
    }

    public void Play()
    {
        mCenterObj.SetActive(!IsNormal);
        mCenterNormalObj.SetActive(IsNormal);
        mPoint0.transform.position = mSpellObjList[SourceIndex].transform.position;
        MoveTrans = mSpellObjList[SourceIndex].transform.FindChild("EnchantNode").GetComponent<EnchantNode>().IconSprite.transform;
        if (MoveTrans != null)
        {
            MoveEffectObj1 = MoveTrans.FindChild("UI_EnchantPage_sun").gameObject;
            MoveEffectObj2 = MoveTrans.FindChild("UI_EnchantPage_moon").gameObject;
        }
        mPoint1.transform.position = mPartSpriteObj.transform.position;
        bool isFail = DestinationIndex < 0;
        // On failure there is no slot, so the end point is one lossyScale.x unit below the part
        // sprite.
        mPoint2.transform.position = isFail ? mPartSpriteObj.transform.position + Vector3.down * mPartSpriteObj.transform.lossyScale.x : mSlotObjList[DestinationIndex].transform.position;

        // vec0 and vec1 point from the middle point toward the start and end; their normalized sum
        // bisects the bend, and its angle from up, with 180 added unless the cross product equals
        // Vector3.forward, sets mPoint1's rotation.
        Vector3 vec0 = (mPoint0.transform.position - mPoint1.transform.transform.position).normalized;
        Vector3 vec1 = (mPoint2.transform.position - mPoint1.transform.transform.position).normalized;
        Vector3 vecMid = (vec0 + vec1).normalized;
        float angle = Vector3.Angle(Vector3.up, vecMid);
        var cross = Vector3.Cross(vec0, vec1).normalized;
        Quaternion rot = Quaternion.AngleAxis(cross == Vector3.forward ? angle : angle + 180, cross);
        mPoint1.transform.rotation = rot;

        // The arrow particles start at the source's fixed angle with rotation over lifetime
        // enabled; OnSkip changes both.
        int rotation = ArrawRotation[SourceIndex];
        mArrawParticle.startRotation = rotation * Mathf.Deg2Rad;
        mArrawParticleNormal.startRotation = rotation * Mathf.Deg2Rad;
        var rotationOverLifetime = mArrawParticle.rotationOverLifetime;
        rotationOverLifetime.enabled = true;
        rotationOverLifetime = mArrawParticleNormal.rotationOverLifetime;
        rotationOverLifetime.enabled = true;

        mRandomOne.transform.position = mPoint0.transform.position;
        mReplaceOne.transform.position = mPoint2.transform.position;
        mFailObj.transform.position = mSpellObjList[SourceIndex].transform.position;
        // Only success restarts the flight clock at 0; a failure leaves mElapsed unchanged.
        if (!isFail)
        {
            mElapsed = 0.0f;
        }

        // Cleared so a blocker click can skip this run.
        mAnimEnd = false;
        // Four start animations: success or fail, each in a normal and a non-normal variant
        // matching the centre object shown above, and each is given OnAnim as its callback.
        if (!isFail)
        {
            if (IsNormal)
            {
                mNormalSuccessfulAnim.Play(OnAnim);
            }
            else
            {
                mSuccessfulAnim.Play(OnAnim);
            }
        }
        else
        {
            if (IsNormal)
            {
                mNormalFailAnim.Play(OnAnim);
            }
            else
            {
                mFailAnim.Play(OnAnim);
            }
        }
        mBlocker.SetActive(true);
    }

    /// <summary>
    /// Reached from the start animation's callback or from OnSkip; setting mAnimEnd makes later
    /// skip clicks do nothing, and the end animation calls OnFinish.
    /// </summary>
    void OnAnim()
    {
        mAnimEnd = true;
        bool isFail = DestinationIndex < 0;
        if (!isFail)
        {
            mSuccessfulEndAnim.Play(OnFinish);
        }
        else
        {
            mFailEndAnim.Play(OnFinish);
        }
    }

    /// <summary>
    /// On success mElapsed jumps to FlyDelay, so the flight begins at the start of the curve on the
    /// following frames; on failure it jumps past FlyTime, so Update never moves the icon. Stopping
    /// all four start animations covers whichever one Play started.
    /// </summary>
    void OnSkip(GameObject go)
    {
        if (!mAnimEnd)
        {
            bool isFail = DestinationIndex < 0;
            mElapsed = !isFail ? FlyDelay : FlyTime + FlyDelay;
            mNormalFailAnim.Stop();
            mFailAnim.Stop();
            mNormalSuccessfulAnim.Stop();
            mSuccessfulAnim.Stop();
            int rotation = ArrawRotation[SourceIndex];
            // The arrows get the source angle plus RotationOffset with rotation over lifetime
            // disabled, so they keep a fixed angle; their objects are toggled off and on after the
            // new start rotation is set.
            mArrawParticle.startRotation = (rotation + RotationOffset) * Mathf.Deg2Rad;
            mArrawParticleNormal.startRotation = (rotation + RotationOffset) * Mathf.Deg2Rad;
            mArrawParticle.gameObject.SetActive(false);
            mArrawParticle.gameObject.SetActive(true);
            mArrawParticleNormal.gameObject.SetActive(false);
            mArrawParticleNormal.gameObject.SetActive(true);
            var rotationOverLifetime = mArrawParticle.rotationOverLifetime;
            rotationOverLifetime.enabled = false;
            rotationOverLifetime = mArrawParticleNormal.rotationOverLifetime;
            rotationOverLifetime.enabled = false;
            OnAnim();
        }
    }

    /// <summary>
    /// Hides the blocker, puts the flown icon back at its local origin with unit scale, undoing
    /// Update's moves, and sends EnchantRefresh through the event manager.
    /// </summary>
    void OnFinish()
    {
        mBlocker.SetActive(false);
        MoveTrans.localPosition = Vector3.zero;
        MoveTrans.localScale = Vector3.one;
        Single<GameCore.EventManager>.Instance.SendEvent("EnchantRefresh");
    }

    void Update()
    {
        // The flight runs only while mElapsed is strictly between FlyDelay and FlyTime; the clock
        // still advances every frame at the bottom.
        if (mElapsed < FlyTime && mElapsed > FlyDelay)
        {
            // On success the sun and moon effects on the flying icon are hidden during the flight.
            if (DestinationIndex >= 0)
            {
                if (MoveEffectObj1 != null)
                {
                    MoveEffectObj1.SetActive(false);
                }
                if (MoveEffectObj2 != null)
                {
                    MoveEffectObj2.SetActive(false);
                }
            }
            // With the defaults FlyTime 10, FlyDelay 3 and PartOneTime 0.75, the flight lasts 7 s,
            // firstPartTime is 5.25 and secondPartTime is 1.75. At mElapsed 5.625 the first branch
            // gives ratio 0.25, the curve point at 0.25, and a scale halfway from one to BigScale.
            // At 9.125 the second branch gives ratio 0.5, the curve point at 0.75, and a scale
            // halfway from BigScale to SmallScale.
            float firstPartTime = PartOneTime * (FlyTime - FlyDelay);
            float secondPartTime = FlyTime - FlyDelay - firstPartTime;
            //进度从0到1，
            //0 到firstPatTime是第一段
            //firstPartTime到FlyTime是第二段
            //前半段用大光球，后半段用小光球
            //前半段设置位置 为 mCurve.GetPointAt(0.5f * (mElapsed - FlyDelay) / firstPartTime)
            //后半段设置为位置 mCurve.GetPointAt(0.5f + 0.5f * (mElapsed - firstPartTime - FlyDelay) / secondPartTime)
            if (mElapsed - FlyDelay < firstPartTime)
            {
                float ratio = (mElapsed - FlyDelay) / firstPartTime * 0.5f;
                MoveTrans.position = mCurve.GetPointAt(ratio);
                MoveTrans.localScale = Vector3.Lerp(Vector3.one, BigScale, ratio * 2.0f);
            }
            else
            {
                float ratio = (mElapsed - FlyDelay - firstPartTime) / secondPartTime;
                MoveTrans.position = mCurve.GetPointAt(0.5f + 0.5f * ratio);
                MoveTrans.localScale = Vector3.Lerp(BigScale, SmallScale, ratio);
            }
        }
        mElapsed += Time.deltaTime;
    }

    /// <summary>
    /// Every enable hides the result and centre effects, so nothing from an earlier run shows
    /// before Play.
    /// </summary>
    void OnEnable()
    {
        mFailObj.SetActive(false);
        mRandomOne.SetActive(false);
        mReplaceOne.SetActive(false);
        mCenterNormalObj.SetActive(false);
        mCenterObj.SetActive(false);
    }
}

/// <summary>
/// Static queries on the player's enchant data and the enchant tables in StaticDatar.G, plus the
/// remembered level behind the unlock notification.
/// </summary>
public static class EnchantHelpr
{
    /// <summary>
    /// 上一次判断红点时的玩家等级
    /// 这里默认玩家等级一定会小于Max等级，如果不是则会判断失效
    /// </summary>
    static int LastUnlockLevel = LevelHelper.MaxLv;
    //<summary>
    //    //获取对应部位的附魔信息
    //    //</summary>
    public static List<int> GetEnchantLevel(int partId)
    {
        // An empty list is returned when there is no enchant data or partId is not below its
        // count.
        if (GameCore.GameInfo.UserInfo.enchant != null && GameCore.GameInfo.UserInfo.enchant.Count > partId)
        {
            return GameCore.GameInfo.UserInfo.enchant[partId];
        }

        return new List<int>();
    }

    /// <summary>
    /// Sums att times 0.01 for each stored level, and levels missing from m_enchantLv_dic add
    /// nothing; for example, entries whose att values are 5 and 12 give 0.17.
    /// </summary>
    public static float GetEnchantEffect(int partId)
    {
        float effect = 0.0f;
        List<int> list = GetEnchantLevel(partId);
        for (int i = 0; i < list.Count; i++)
        {
            int value = StaticDatar.G.m_enchantLv_dic.ContainsKey(list[i]) ? StaticDatar.G.m_enchantLv_dic[list[i]].att : 0;
            effect += (value * 0.01f);
        }

        return effect;
    }

    /// <summary>
    /// The id of the last entry in m_enchantLv_list, so the list must not be empty.
    /// </summary>
    public static int MaxEncahntLevel
    {
        get
        {
            return StaticDatar.G.m_enchantLv_list[StaticDatar.G.m_enchantLv_list.Count - 1].id;
        }
    }

    /// <summary>
    /// Records the current level, so ArmorShowNotification stops reporting parts that unlock at or
    /// below it.
    /// </summary>
    public static void UpdateLastUnlockLevel()
    {
        LastUnlockLevel = GameCore.GameInfo.UserInfo.Level;
    }

    /// <summary>
    /// True only when the part's unlock level b.lv is above the recorded level and the player has
    /// now reached it. For example, recorded 9, b.lv 10 and level 10 give true, and after
    /// UpdateLastUnlockLevel records 10 the result is false. Before the first update the recorded
    /// level is MaxLv, so the result is false unless b.lv exceeds MaxLv. Parts missing from
    /// m_enchantBase_dic give false.
    /// </summary>
    public static bool ArmorShowNotification(int armorPos)
    {
        bool showNotification = false;
        JDenchantBase b = StaticDatar.G.m_enchantBase_dic.ContainsKey(armorPos) ? StaticDatar.G.m_enchantBase_dic[armorPos] : null;
        if (b != null)
        {
            showNotification = (LastUnlockLevel < b.lv) && !(GameCore.GameInfo.UserInfo.Level < b.lv);
        }

        return showNotification;
    }
}
