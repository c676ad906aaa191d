/*
 * Drives a purchase dialog over a BuyDataModel that SetInfo stores without redrawing, so it must
 * be called before RefreshView. Each step method changes currentCount and redraws; RefreshView
 * enables only the steps that keep the count between 1 and mMaxCount. OnConfirm hands the model's
 * callback a single "id,count" string.
 */
using UnityEngine;

public class BuyPage : GameCore.View
{
	/// <summary>
	/// Reset to 1 in OnEnable, so each opening starts at one item.
	/// </summary>
	int currentCount = 1;
    public Transform offset;
    
    public UILabel itemName;
    public UILabel countLbl;

    public UIButton AddBtn;
    public UIButton TenAddBtn;
    public UIButton SubBtn;
    public UIButton TenSubBtn;

    public UITexture costIcon;
    public UIButton confirmBtn;

    public override bool History
    {
        get
        {
            return false;
        }
    }
    public override bool FullScreen
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// The step methods never clamp; they stay in range only because RefreshView disables buttons
    /// whose step would leave 1..mMaxCount.
    /// </summary>
    public void Add()
    {
        currentCount++;
        RefreshView();
    }

    public void Sub()
    {
        currentCount--;
        RefreshView();
    }

    public void TenAdd()
    {
        currentCount += 10;
        RefreshView();
    }

    public void TenSub()
    {
        currentCount -= 10;
        RefreshView();
    }

    public void OnClose()
    {
        Single<GameCore.UIHandler>.Instance.ShowLastPage();
    }

    public void OnConfirm()
    {
        if (model.mBuyCallBack != null)
        {
            // With mID 7 and a count of 10, the callback receives "7,10".
            model.mBuyCallBack(model.mID + "," + currentCount);
        }
    }

    void OnEnable()
	{
        currentCount = 1;
	}

    public UILabel remainBuyLabel;
    public UILabel costLabel;

	public override void RefreshView ()
	{
        this.itemName.text = this.model.Name;
        this.countLbl.text = this.currentCount.ToString();

        // With mMaxCount 12 and a count of 5, +1 stays enabled while +10 is disabled, since 15
        // exceeds 12.
        GameCore.Utility.SetBtnState(this.AddBtn, this.currentCount + 1 <= this.model.mMaxCount);
        GameCore.Utility.SetBtnState(this.SubBtn, this.currentCount - 1 >= 1);
        GameCore.Utility.SetBtnState(this.TenAddBtn, this.currentCount + 10 <= this.model.mMaxCount);
        GameCore.Utility.SetBtnState(this.TenSubBtn, this.currentCount - 10 >= 1);
        GameCore.Utility.SetBtnState(this.confirmBtn, this.currentCount >= 0);

        // Total price is count times unit cost, for example 3 × 50 = 150.
        this.costLabel.text = (this.currentCount * this.model.mCostNum).ToString();
        
        // The currency icon comes from the item table entry for mCost_ID; the texture is assigned
        // whenever the load callback runs.
        Single<ResourceLoad.TextureHandler>.Instance.LoadIconByName(StaticDatar.GetSingle().m_item_dic.GetElement(this.model.mCost_ID).icon, (Texture2D texture) =>
        {
            costIcon.mainTexture = texture;
        });

        // A negative RemainCount is shown as "--".
        this.remainBuyLabel.text = this.model.RemainCount >= 0 ? this.model.RemainCount.ToString() : "--";

        Single<ResourceLoad.TextureHandler>.Instance.LoadIconByName(this.model.Icon, (Texture2D texture) =>
        {
            this.iconTex.mainTexture = texture;
            this.iconTex.MakePixelPerfect();
        });

        this.qualitySprite.color = SpriteColorDict.ins.GetColor(this.qualitySprite.spriteName, this.model.Quality);
        this.itemName.gradientTop = GameCore.Utility.GetQualityColor((GameCore.Utility.QualityColor)this.model.Quality);
	}

    private BuyDataModel model;

    public UITexture iconTex;
    public UISprite qualitySprite;

    public void SetInfo(BuyDataModel data)
    {
        this.model = data;
    }
}
