/*
 * Holds what one medal task row displays: order, name, rewards, progress, go button, and finished
 * or masked state.
 */
using System.Collections.Generic;

public class MedalTaskItemModel
{
    public int Sequence;

    public LabelModel TaskNameModel;

    public List<ItemModel> Rewards = new List<ItemModel>();

    public long CurProgress;

    public int MaxProgress;



    public BtnModel GoBtnModel = new BtnModel();


    public bool IsFinined;

    public bool IsMasked;
}
