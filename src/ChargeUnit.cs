/*
 * One row of the charge list: setInfo fills the bonus tip, diamond count, price and gift marker
 * from a payment entry and the player's payment record, and the button sends "ChargeClick" with
 * the stored id for ChargePage to handle.
 */
using GameCore;
using System;
using UnityEngine;
public class ChargeUnit : MonoBehaviour
{
	public UISprite diamond_sprite;
	public UILabel tip_label;
	public UILabel diamond_count;
	public UILabel cost_value;
	public GameObject tag;
	public UILabel tag_label;
	public GameObject tipObj;
	private int id;
	public GameObject eff;
	public ParticleScaler particleScaler;
	public GameObject gift;
	private void Awake()
	{
		this.particleScaler.CheckAndApplyScale();
	}
	public void OnPreView()
	{
		Single<UIHandler>.Instance.ShowPage("TimeGiftPage");
	}
	public void setInfo(JDpayment itemInfo, int index)
	{
		bool notPaid = !GameCore.GameInfo.UserInfo.payment.ContainsKey(itemInfo.id.ToString());
		bool active = true;
		// first is a percentage; the bonus is (first - 100) * val / 100, e.g. first 200 and val 60
		// gives 60, and first 150 gives 30. Only an unpaid 200 entry shows the tag and effect.
		if (itemInfo.first == 200 && notPaid)
		{
			this.tag.SetActive(true);
			this.eff.SetActive(true);
			this.tip_label.text = Localization.Get(4460, new object[]
			{
				(itemInfo.first - 100) * itemInfo.val / 100
			});
		}
		else if (itemInfo.first > 100 && notPaid)
		{
			this.tag.SetActive(false);
			this.eff.SetActive(false);
			this.tip_label.text = Localization.Get(4460, new object[]
			{
				(itemInfo.first - 100) * itemInfo.val / 100
			});
		}
		else
		{
			this.tag.SetActive(false);
			this.eff.SetActive(false);
			// Paid entries, or entries without a first-charge bonus, show the gift amount if there
			// is one; otherwise the whole tip is hidden.
			if (itemInfo.gift > 0)
			{
				this.tip_label.text = Localization.Get(4462, new object[]
				{
					itemInfo.gift
				});
			}
			else
			{
				active = false;
			}
		}
		this.tipObj.SetActive(active);
		// Builds the sprite from the row position: index 0 gives "c01", index 9 gives "c010".
		this.diamond_sprite.spriteName = "c0" + (index + 1);
		this.id = itemInfo.id;
		this.diamond_count.text = itemInfo.val.ToString();
		this.cost_value.text = Localization.Get("currency", new object[]
		{
			itemInfo.rmb.ToString()
		});
		// Uses the same rule as ChargePage's success path, so the marker disappears once the time
		// gift is used.
		if (Single<GameInfo>.Instance.timeGift.data.use == 0 && Single<GameInfo>.Instance.timeGift.data.chargeItem == itemInfo.id)
		{
			this.gift.SetActive(true);
		}
		else
		{
			this.gift.SetActive(false);
		}
	}
	public void OnBtnClick()
	{
		Single<EventManager>.Instance.SendEvent<int>("ChargeClick", this.id);
	}
}
