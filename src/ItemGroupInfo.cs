//物品组：道具 key、数量 num、附加值 val

public class ItemGroupInfo
{
    public int key;
    public int num;
    public int val;
}
