/*
 * Three props that only hold a place on the map. Each constructor just passes id and data to
 * CoreProp, and each Update is empty, so they never add actions to the list.
 */
using System.Collections.Generic;

// 资源点基地、阻挡与静态阻挡：只占位置，无逻辑
public class CpZcResHome : CoreProp
{
    public CpZcResHome(int _id, MmProp _mp) : base(_id, _mp) { }
    public override void Update(float _dtime, List<IAction> _list) { }
}

public class CpBlock : CoreProp
{
    public CpBlock(int _id, MmProp _mp) : base(_id, _mp) { }
    public override void Update(float _dtime, List<IAction> _list) { }
}

public class CpStaticBlock : CoreProp
{
    public CpStaticBlock(int _id, MmProp _mp) : base(_id, _mp) { }
    public override void Update(float _dtime, List<IAction> _list) { }
}
