/*
 * Fills the equipment page of a character info panel from a UserData. Awake creates ten empty
 * equipment slot views once. Each Refresh updates the fight value, level, occupation and title
 * labels, and records equipped items in the shared GameInfo.UserInfo.TempEquipDataList. It then
 * returns any previous avatar to AvatarBank, builds a new avatar from the worn equipment, and
 * parents it under the render camera at a fixed pose. ReleaseModel hands the current avatar back
 * to the bank.
 */
using System.Collections.Generic;
using UnityEngine;
using GameCore;

public class CharEquipInfoView : UIPoolListNode
{
    [UIComponent("EmptyEquipSlot0")]
    private Transform mEmptyEquipSlot0;
    [UIComponent("EmptyEquipSlot1")]
    private Transform mEmptyEquipSlot1;
    [UIComponent("EmptyEquipSlot2")]
    private Transform mEmptyEquipSlot2;
    [UIComponent("EmptyEquipSlot3")]
    private Transform mEmptyEquipSlot3;
    [UIComponent("EmptyEquipSlot4")]
    private Transform mEmptyEquipSlot4;
    [UIComponent("EmptyEquipSlot5")]
    private Transform mEmptyEquipSlot5;
    [UIComponent("EmptyEquipSlot6")]
    private Transform mEmptyEquipSlot6;
    [UIComponent("EmptyEquipSlot7")]
    private Transform mEmptyEquipSlot7;
    [UIComponent("EmptyEquipSlot8")]
    private Transform mEmptyEquipSlot8;
    [UIComponent("EmptyEquipSlot9")]
    private Transform mEmptyEquipSlot9;
    [UIComponent("TitleLabel")]
    private UILabel mTitleLabel;
    [UIComponent("LvLabel")]
    private UILabel mLvLabel;
    [UIComponent("OccLabel")]
    private UILabel mOccLabel;
    [UIComponent("Line")]
    private CenterizedWidgetContainer mFightValueCenterizer;
    [UIComponent("FightValueLabel")]
    private UILabel mFightValueLabel;
    [UIComponent("CharacterRenderTexture")]
    private CameraViewTexture mCharacterViewTexture;
    /// <summary>
    /// The avatar currently shown, which is obtained from AvatarBank and returned to it.
    /// </summary>
    private GameObject mAvatarUnit;
    [UIComponent("AddFriendButton")]
    private BtnView mAddFriendButton;

    private ModelView modelView;
    private List<Transform> mEquipSlotPosList = new List<Transform>();
    private List<EmptyEquipSlotView> mEquipSlotViewList = new List<EmptyEquipSlotView>();
    private BtnModel mAddFriendButtonModel = new BtnModel();

    /// <summary>
    /// Avatar pose local to the render camera: slightly below and about two units in front, turned
    /// almost half a turn about the vertical axis.
    /// </summary>
    private Vector3 mAvatarPos = new Vector3(0f, -0.85f, 1.98f);
    private float mAvatarYRotation = 178.84f;

    public UserData Data
    {
        get { return m_data as UserData; }
    }

    private void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        modelView = gameObject.AddComponent<ModelView>();

        mEquipSlotPosList.Add(mEmptyEquipSlot0);
        mEquipSlotPosList.Add(mEmptyEquipSlot1);
        mEquipSlotPosList.Add(mEmptyEquipSlot2);
        mEquipSlotPosList.Add(mEmptyEquipSlot3);
        mEquipSlotPosList.Add(mEmptyEquipSlot4);
        mEquipSlotPosList.Add(mEmptyEquipSlot5);
        mEquipSlotPosList.Add(mEmptyEquipSlot6);
        mEquipSlotPosList.Add(mEmptyEquipSlot7);
        mEquipSlotPosList.Add(mEmptyEquipSlot8);
        mEquipSlotPosList.Add(mEmptyEquipSlot9);
        // Slot views are created in the order of mEquipSlotPosList, so slot i matches Data.EPos[i]
        // in Refresh. Operation is switched off for every slot's item view.
        for (int i = 0; i < mEquipSlotPosList.Count; i++)
        {
            Component component = Single<GameCore.UIHandler>.Instance.CreateUnit("EmptyEquipSlot", typeof(EmptyEquipSlotView),
                mEquipSlotPosList[i], 1, null);
            EmptyEquipSlotView view = component as EmptyEquipSlotView;
            view.ItemView.CanOperate = false;
            view.SetInfo(i);
            view.UserInfo = Data;
            mEquipSlotViewList.Add(view);
        }
    }

    public override void Refresh()
    {
        mFightValueLabel.text = Data.FightValue.ToString();
        // Recentres the fight value line after the label text may have changed width.
        mFightValueCenterizer.Reposition();

        // EPos is read by slot index, so it needs at least as many entries as there are slot
        // views, which is ten.
        for (int i = 0; i < mEquipSlotViewList.Count; i++)
        {
            mEquipSlotViewList[i].UserInfo = Data;
            if (Data.EPos[i] != null
              && Data.EPos[i].Data != null)
            {
                // The key is added first so the indexer assignment below overwrites any earlier
                // entry for the same key. The stored item is then marked as equipped.
                if (!GameInfo.UserInfo.TempEquipDataList.ContainsKey(Data.EPos[i].key))
                {
                    GameInfo.UserInfo.TempEquipDataList.Add(Data.EPos[i].key, null);
                }
                GameInfo.UserInfo.TempEquipDataList[Data.EPos[i].key] = Data.EPos[i];
                GameInfo.UserInfo.TempEquipDataList[Data.EPos[i].key].IsEquiped = true;
            }
            mEquipSlotViewList[i].ItemView.UID = Data.UID;
            mEquipSlotViewList[i].Refresh();
        }

        mLvLabel.text = Data.Level.ToString();
        mOccLabel.text = BasicHelper.OccupationName(Data.Occupation);

        // The previous avatar goes back to the bank before a new one is requested, and mAvatarUnit
        // is then replaced.
        if (mAvatarUnit != null)
        {
            AvatarBank.GetSingle().ReleaseGo(mAvatarUnit.gameObject);
        }

        List<int> equip_ids = new List<int>();
        // Collects the ids of every worn item in EPos order, skipping empty slots.
        for (int i = 0; i < Data.EPos.Count; i++)
        {
            EquipData equip = Data.EPos[i];
            if (equip != null && equip.Data != null)
            {
                equip_ids.Add(equip.Data.id);
            }
        }
        mAvatarUnit =
            AvatarBank.GetSingle().GetAvatarModelByEquip((int)Data.Occupation, equip_ids,
                EquipHelper.EquipBuffLevel(Data.EPos), true, Data.wing, "Sprite");
        modelView.model = mAvatarUnit.transform;

        // The agent is disabled so it does not move the model off its fixed pose under the camera.
        NavMeshAgent agent = mAvatarUnit.GetComponent<NavMeshAgent>();
        if (agent != null)
        {
            agent.enabled = false;
        }
        mCharacterViewTexture.RenderCamera.clearFlags = CameraClearFlags.SolidColor;
        // A solid fill with zero alpha gives the camera texture a transparent background.
        mCharacterViewTexture.RenderCamera.backgroundColor = GameCore.Utility.GetColorFrom255(40, 53, 60, 0);
        mCharacterViewTexture.RenderCamera.fieldOfView = 60;
        mAvatarUnit.transform.parent = mCharacterViewTexture.RenderCamera.transform;
        mAvatarUnit.transform.localPosition = mAvatarPos;
        mAvatarUnit.transform.localScale = Vector3.one;
        mAvatarUnit.transform.localRotation = Quaternion.AngleAxis(mAvatarYRotation, Vector3.up);

        // A styled title is shown only for a positive title id; otherwise the label is cleared.
        if (Data.PresentTitle > 0)
        {
            LabelModel labelDate = TitleHelper.GetTitleLabelStyle(Data.PresentTitle);
            BasicHelper.SyncLabel(mTitleLabel, labelDate);
        }
        else
        {
            mTitleLabel.text = string.Empty;
        }
    }

    /// <summary>
    /// Returns the current avatar to the bank. Nothing happens if no avatar was built or no bank
    /// instance is available.
    /// </summary>
    public void ReleaseModel()
    {
        if (mAvatarUnit != null && AvatarBank.GetSingle() != null)
        {
            AvatarBank.GetSingle().ReleaseGo(mAvatarUnit.gameObject);
        }
    }
}
