/*
 * Sets or clears the upgrade badge by sending TAG_CultivateHelper with "!" when any of four
 * feature checks reports something pending, or an empty string otherwise.
 */
using GameCore;

public class CultivateHelper : Single<CultivateHelper> {

    public static void ShowNotification()
    {
       
        // The || short-circuits, so later checks are skipped once one returns true.
        var notify = EnchantPage.ShowNotification() || GemHelper.ShowNotification() || ValkyrjaPage.ShowNotification () || RunePlugPage.ShowNotification();
		Single<EventManager>.Instance.SendEvent("TAG_CultivateHelper", notify ? "!" : string.Empty);
    }

    public static void HideNotification()
    {
        Single<EventManager>.Instance.SendEvent("TAG_CultivateHelper", string.Empty);
    }
}
