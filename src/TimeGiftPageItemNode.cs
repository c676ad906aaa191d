/*
 * Shows one reward entry: it passes the ItemModel to the ItemView of the created unit and colours
 * the name by item quality.
 */
using UnityEngine;
using GameCore;

public class TimeGiftPageItemNode : Node
{
    public UILabel NameLabel;
    public override void SetInfo(object itemModel)
    {
        ItemView itemView = this.GetComponent<UnitCreator>().UnitGameObject.GetComponent<ItemView>();
        itemView.Initialize(itemModel);
        ItemModel item = itemModel as ItemModel;
        NameLabel.text = Utility.QualityColorFonts(item.Name,item.Quality);
    }
}
