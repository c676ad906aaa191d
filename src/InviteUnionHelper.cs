/*
 * The non-short-circuit |= runs both pages' checks, then broadcasts "!" or an empty tag.
 */
using GameCore;
using NetworkFrame;

public class InviteUnionHelper
{
	public static bool ShowNotification()
	{
		bool result = false;
		result |= FBInvitePage.Model.instance.ShowNotification ();
		result |= InvitePage.Model.instance.ShowNotification ();

		Single<EventManager>.Instance.SendEvent("TAG_InvitePage", result ? "!" : string.Empty);
		return result;
	}
}
