/*
 * Draws one SelectRoleModel row in a pooled list. Awake binds the UI fields by name. Refresh reads
 * the model held by the base node, writes the name, level and career text, and shows the selection
 * marker when the model's UID is the current one.
 */
using UnityEngine;

public class SelectRoleNode : UIPoolListNode
{
	[UIComponent("NameLabel", UIComponentAttribute.E_KeyType.Name)]
	private UILabel mNameLabel = null;

	[UIComponent("SelectSprite", UIComponentAttribute.E_KeyType.Name)]
	private GameObject mSelectObject = null;

	[UIComponent("icon", UIComponentAttribute.E_KeyType.Name)]
	private UISprite mIcon = null;

	[UIComponent("lvLabel", UIComponentAttribute.E_KeyType.Name)]
	private UILabel mLvLabel = null;

	[UIComponent("CareerLabel", UIComponentAttribute.E_KeyType.Name)]
	private UILabel mCareerLabel = null;

	// Use this for initialization
	void Awake()
	{
		UIComponentAttribute.InitComponents(gameObject, this);
	}

	public SelectRoleModel Data
	{
		get
		{
			// A cast of the base node's data, which is null when that data is not a
			// SelectRoleModel.
			return m_data as SelectRoleModel;
		}
	}

	public override void Refresh()
	{
		base.Refresh();

		mNameLabel.text = Data.Name;
		mSelectObject.SetActive(Data.IsSelected);

        // Level is written after "Lv" and two spaces, so level 5 shows "Lv  5".
        mLvLabel.text = "Lv  " + Data.Level;
        mCareerLabel.text = Data.career.ToString();
	}
}
