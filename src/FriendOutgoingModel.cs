// The friend requests the player has sent (the request list answer), and their cancel.
using QuavoVio;

public class FriendOutgoingModel : FriendOverviewModel
{
    protected override APIDefine.API_IDS ListApi
    {
        get { return APIDefine.API_IDS.USER_FRIEND_REQUEST_LIST; }
    }

    protected override APIDefine.API_IDS CancelApi
    {
        get { return APIDefine.API_IDS.FRIEND_REQUEST_CANCEL; }
    }
}
