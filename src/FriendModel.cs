/*
 * Wraps an array of friend cards; its copy constructor copies each card through FriendCardModel's
 * copy constructor.
 */
using System.Linq;

public class FriendModel : Model
{
    public FriendCardModel[] friends;

    public FriendModel(FriendModel origin) : base(origin)
    {
        if (origin == null)
        {
            return;
        }
        friends = origin.friends.Select(x => new FriendCardModel(x)).ToArray();
    }
}
