/*
 * Displays one skill row in the character info panel. The model adds rune name, level and heading
 * text to SkillNodeModel. The pooled node shows those strings and passes the same model on to a
 * nested TrainSkillView.
 */
using UnityEngine;

public class CharInfoSkillItemModel : SkillNodeModel
{
    public string RuneName;
    public string Level;
    public string SkillHeadName;
}

public class CharInfoSkillItem : UIPoolListNode
{
    [UIComponent("SkillHeadLabel")]
    public UILabel mSkillHeadLabel;
    [UIComponent("SkillLabel")]
    public UILabel mSkillLabel;
    [UIComponent("RuneLabel")]
    public UILabel mRuneLabel;
    [UIComponent("LvLabel")]
    public UILabel mLvLabel;
    [UIComponent("TrainSkillUnit")]
    public TrainSkillView mTrainSkillUnit;

    public CharInfoSkillItemModel Data
    {
        get { return m_data as CharInfoSkillItemModel; }
    }

    private void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        // The nested view's Awake is called directly so it is set up before Refresh passes it
        // data.
        mTrainSkillUnit.Awake();
    }

    public override void Refresh()
    {
        mSkillHeadLabel.text = Data.SkillHeadName;
        mSkillLabel.text = Data.Name;
        mRuneLabel.text = Data.RuneName;
        // Level is already a string, so it is shown unchanged.
        mLvLabel.text = Data.Level;
        mTrainSkillUnit.Initialize(Data);
    }
}
