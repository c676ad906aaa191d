/*
 * Shows the first-payment reward page. FirstPayItemView is a pooled list node that shows an
 * ItemView. RefreshView sums the configured reward values into the price, fills the reward list,
 * and loads the first item's 3D model under the render-texture camera. The jump button claims the
 * reward through a network request when it is claimable; otherwise it opens the charge page.
 * Dragging on the main item and Update both turn the model's "Offset" child. OnDisable destroys
 * the model and clears its name, so the next refresh loads it again.
 */
using System.Collections.Generic;
using UnityEngine;
using GameCore;

public class FirstPayItemView : UIPoolListNode
{
    private ItemView ItemUnit;

    public ItemModel Data
    {
        get
        {
            return m_data as ItemModel;
        }
    }

    public void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        // An existing "ItemUnit" child is reused. So when Awake runs again, as FirstPayPage calls
        // it directly after AddComponent, it finds the earlier clone instead of adding a second
        // one.
        Transform trans = this.transform.FindChild("ItemUnit");

        if(trans != null)
        {
            ItemUnit = trans.GetComponent<ItemView>();
        }
        else
        {
            GameObject reward_clone_item = GameObject.Instantiate(Single<UIHandler>.Instance.GetUnit("ItemUnitWithoutOp")) as GameObject;
            reward_clone_item.name = "ItemUnit";
            reward_clone_item.transform.parent = transform;
            reward_clone_item.transform.localScale = Vector3.one;
            reward_clone_item.transform.localPosition = Vector3.zero;
            reward_clone_item.transform.localRotation = Quaternion.identity;
            ItemUnit = reward_clone_item.GetComponent<ItemView>();
        }
        // The inner unit's collider is switched off so it takes no touches itself. The node takes
        // over the ItemView's click handler instead.
        ItemUnit.GetComponent<Collider>().enabled = false;

        m_onClick = ItemUnit.m_onClick;
    }

    public override void Refresh()
    {
        // The node's raw data goes straight to the ItemView, which does its own conversion.
        ItemUnit.Initialize(m_data);
    }
}

public class FirstPayPage : GameCore.View
{
    [UIComponent("RewardPoolList")] private UIPoolList mRewardPoolList;
    [UIComponent("PriceLabel")] private UILabel mPriceLabel;
    [UIComponent("JumpButton")] private BtnView mJumpButton;
    [UIComponent("EquipRenderTexture")] private CameraViewTexture mEquipViewTexture;
    [UIComponent("SpecialNameLabel")] private UILabel mSpecialNameLabel;
    [UIComponent("FirstPayRewardItem")] private GameObject mFirstPayRewardItemObj;
    [UIComponent("CloseButton")] private UIButton mCloseBtn;
    [UIComponent("PriceLine")] private CenterizedWidgetContainer mCenter;
    [UIComponent("PriceHeadLabel")] private UILabel mPriceHeadLabel;
    [UIComponent("MainItem")] private GameObject mMainItemObj;
    [UIComponent("TagUnit")] private GameObject mNotificationObj;
    [UIComponent("NameQualitySprite")] private UISprite mNameQualitySprite;
    [UIComponent("TitleSprite")] private UISprite TitleSprite;

    /// <summary>
    /// One model is kept for the page's lifetime. RefreshView swaps its label and passes it to
    /// Initialize again.
    /// </summary>
    private BtnModel mJumpButtonModel = new BtnModel();

    private Vector3 mEquipPos = Vector3.zero;
    private GameObject mEquipUnit;
    private Transform mEquipOffsetTrans;
    /// <summary>
    /// The yaw is stored here and written back as an absolute Euler Y. Drag and auto-rotation both
    /// add to this one value, and only X and Z are read back from the transform.
    /// </summary>
    private float mEquipYRotation;
    private string mModelPath = "Art_Resources/Characters/Item/Weapon/Models/";
    private string mCurWeaponName = string.Empty;

    // 旋转速度，可调，模型不同自行微调
    public float RotationSpeed = 1.0f;
    /// <summary>
    /// Added as degrees times Time.deltaTime, so -5 turns the model 5 degrees per second in the
    /// negative direction.
    /// </summary>
    public float AutoRotateSpeed = -5;

    public override bool FullScreen
    {
        get
        {
            return false; 
        }
    }

    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);

        mJumpButtonModel.LabelMsg = Localization.Get("FirstPayButton");
        mJumpButtonModel.EventHandler = new EventDelegate(Jump);
        mJumpButton.Initialize(mJumpButtonModel);

        // Awake is called straight away so the template's ItemUnit exists before the object is
        // hidden.
        FirstPayItemView qeq = mFirstPayRewardItemObj.AddComponent<FirstPayItemView>();
        qeq.Awake();
        mFirstPayRewardItemObj.SetActive(false);

        EventDelegate.Set(mCloseBtn.onClick, Close);

        // 添加拖拽时间监听器，拖拽转动装备
        UIEventListener.Get(mMainItemObj).onDrag = OnDrag;  

        TitleSprite.MakePixelPerfect();
    }

    public override void RefreshView()
    {
        int price = 0;
        for (int i = 0; i < StaticDatar.G.m_rewardFPay_list.Count; i++)
        {
            // Price is the sum of every reward's value field; values 60 and 40 show "100".
            price += StaticDatar.G.m_rewardFPay_list[i].value;
        }
        mPriceLabel.text = price.ToString();

        List<ItemGroupInfo> list = new List<ItemGroupInfo>();
        for (int i = 0; i < StaticDatar.G.m_rewardFPay_list.Count; i++)
        {
            JDrewardFPay jdReward = StaticDatar.G.m_rewardFPay_list[i];
            list.Add(new ItemGroupInfo
            {
                key = jdReward.id,
                num = jdReward.num,
                val = 100
            });
        }

        // With an empty reward list the name label is cleared, the quality colour is left
        // unchanged and no model is loaded.
        List<ItemModel> itemModels = BasicHelper.UnfoldItemModelList(list, true);
        mRewardPoolList.Initialize(itemModels, UIPoolList.E_ScrollOption.ResetToZero);
        mSpecialNameLabel.text = (itemModels.Count > 0) ? itemModels[0].Name : string.Empty;
        if (itemModels.Count > 0)
        {
            mNameQualitySprite.color = SpriteColorDict.ins.GetColor("ItemInfoNameBgQuality2", itemModels[0].Quality);
        }

        mPriceHeadLabel.text = Localization.Get("FirstPayPriceHead");
        mCenter.Reposition();

        // Claimable means FPay is 0 and RMB is above 0. The same test drives the button label,
        // Jump, GetFirstPayReward, the tag object and ShowNotification. FirstPayRewardResponse
        // sets FPay to 1, which ends it.
        if (Single<SignInfo>.Instance.RewardData.FPay == 0 && GameInfo.UserInfo.RMB > 0)
        {
            mJumpButtonModel.LabelMsg = Localization.Get("GetFirstPay");
        }
        else
        {
            mJumpButtonModel.LabelMsg = Localization.Get("FirstPayButton");
        }

        mJumpButton.Initialize(mJumpButtonModel);

        // The model reloads only when the first item's ID differs from the loaded name. OnDisable
        // clears that name, so reopening the page always reloads.
        if (itemModels.Count > 0 && mCurWeaponName != itemModels[0].ID.ToString())
        {
            LoadModel(itemModels[0].ID.ToString(), mEquipViewTexture.RenderCamera.transform);
        }

        mEquipViewTexture.RenderCamera.clearFlags = CameraClearFlags.SolidColor;
        mEquipViewTexture.RenderCamera.backgroundColor = Utility.GetColorFrom255(5, 18, 23, 0);
        mEquipViewTexture.RenderCamera.fieldOfView = 30;

        // The model's transform is reset on every refresh, undoing any drag or auto-rotation from
        // before.
        mEquipUnit.transform.localPosition = mEquipPos;
        mEquipUnit.transform.localScale = Vector3.one;
        mEquipUnit.transform.localRotation = Quaternion.identity;

        mNotificationObj.SetActive(Single<SignInfo>.Instance.RewardData.FPay == 0 && GameInfo.UserInfo.RMB > 0);
    }

    private static bool GetFirstPayReward()
    {

        if (Single<SignInfo>.Instance.RewardData.FPay == 0 && GameInfo.UserInfo.RMB > 0)
        {
            NetworkFrame.NetworkArgument arg = new NetworkFrame.NetworkArgument();
            arg.AddParam("$id", (string)GameInfo.Cookie);
            // The cookie is sent as "$id", and the reply goes to FirstPayRewardResponse.
            NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkFrame.NetworkCmd.NC_MSG_REWARD_FPAY,
                arg, FirstPayRewardResponse);
            return true;
        }
        return false;
    }

    private static void FirstPayRewardResponse(uint id, object msg)
    {
        NetworkFrame.NetMsg re = msg as NetworkFrame.NetMsg;
        GameInfo.SyncUserDataAndShow(re.cache);
        // This is set only after the user data has synced. After it, the claim test fails and the
        // next refresh shows the charge label.
        Single<SignInfo>.Instance.RewardData.FPay = 1;
    }

    private void Jump()
    {
        if (Single<SignInfo>.Instance.RewardData.FPay == 0 && GameInfo.UserInfo.RMB > 0)
        {
            // The result is not checked, and the page returns to the previous one without waiting
            // for the server reply.
            GetFirstPayReward();
            Single<UIHandler>.Instance.ShowLastPage();
        }
        else
        {
            Single<UIHandler>.Instance.ShowPage("ChargePage");
        }
    }

    private void Close()
    {
        Single<UIHandler>.Instance.ShowLastPage();
    }

    private void LoadModel(string weaponName, Transform parent)
    {
        if (mEquipUnit != null)
        {
            Destroy(mEquipUnit);
        }
        mCurWeaponName = weaponName;

        // The lines after this call use mEquipUnit at once, so they depend on the callback having
        // run before LoadRes returns.
        Single<ResourceLoad.ResourceHandler>.Instance.LoadRes(mModelPath + weaponName, (res) =>
        {
            var tmpGo = res as GameObject;
            mEquipUnit = Instantiate(tmpGo) as GameObject;
        }, true);
        mEquipUnit.transform.parent = parent;

        // The model must have an "Offset" child. Its current Y angle becomes the starting yaw.
        mEquipOffsetTrans = mEquipUnit.transform.Find("Offset");
        Vector3 curRot = mEquipOffsetTrans.localRotation.eulerAngles;
        mEquipYRotation = curRot.y;
    }

    private void OnDrag(GameObject go, Vector2 delta)
    {
        if (mEquipOffsetTrans != null)
        {
            // Dragging 10 pixels right at RotationSpeed 1 lowers the yaw by 10 degrees.
            mEquipYRotation -= delta.x * RotationSpeed;
            Vector3 curRot = mEquipOffsetTrans.localRotation.eulerAngles;
            mEquipOffsetTrans.localRotation = Quaternion.Euler(curRot.x, mEquipYRotation, curRot.z);
        }
    }

    private void Update()
    {
        if (mEquipOffsetTrans != null)
        {
            mEquipYRotation += AutoRotateSpeed * Time.deltaTime;
            Vector3 curRot = mEquipOffsetTrans.localRotation.eulerAngles;
            mEquipOffsetTrans.localRotation = Quaternion.Euler(curRot.x, mEquipYRotation, curRot.z);
        }
    }

    private void OnDisable()
    {
        if (mEquipUnit != null)
        {
            // Destroying the model here keeps it from staying under the render camera while the
            // page is hidden.
            Destroy(mEquipUnit);
        }
        mCurWeaponName = string.Empty;
    }

    public static void ShowNotification()
    {
        string output = string.Empty;
        if (Single<SignInfo>.Instance.RewardData.FPay == 0 && GameInfo.UserInfo.RMB > 0)
        {
            output = "!";
        }
        // Sends "!" when the reward is claimable and an empty string otherwise, so listeners can
        // clear the tag.
        Single<EventManager>.Instance.SendEvent<string>("TAG_FirstPayPage", output);
    }
}
