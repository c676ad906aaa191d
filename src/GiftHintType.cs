///<summary>
///注意：枚举和‘ItemListData’类中的‘_reward_modle’对应！勿改动枚举值！ 
///<summary/>
public enum GiftHintType
{
    GetOne,
    GetRandomOne,
    GetAll,
}
