namespace UICtrl.ButtonHelper
{
    /// <summary>
    /// The type column of the BattleEfect table: which event a row's hp bar effect answers.
    /// </summary>
    public enum BattleEfectType
    {
        OnHpDecrease = 0, // 掉血
    }
}
