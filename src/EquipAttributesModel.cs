/*
 * A titled group of effect rows, filled by CharRuneInfoView and handed to EquipAttributesView.
 */
using System.Collections.Generic;



public class EquipAttributesModel
{
    public string Category;
    public List<EquipEffectNodeModel> Attributes = new List<EquipEffectNodeModel>();
}
