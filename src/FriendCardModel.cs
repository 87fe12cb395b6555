/// <summary>
/// Holds one friend entry's fields (ids, name, introduction comment, level, last-login text and two
/// relationship flags) behind plain get/set properties. The copy constructor passes origin to the
/// base constructor first and then copies each field one by one. FriendModel builds its friends
/// array through this copy constructor.
/// </summary>
public class FriendCardModel : Model
{
    int user_masters_id;
    string name;
    string introduction_comment;
    int user_level;
    int card_masters_id;
    string last_login_datetime;
    bool already_friend;
    bool already_requested;

    /// <summary>
    /// Each field is copied on its own. The string fields share the same immutable instances as
    /// origin, so setting a property on either object later does not change the other.
    /// </summary>
    public FriendCardModel(FriendCardModel origin) : base(origin)
    {
        // A null origin leaves every field at its default (0, null, false) once the base
        // constructor has run.
        if (origin == null)
        {
            return;
        }

        user_masters_id = origin.user_masters_id;
        name = origin.name;
        introduction_comment = origin.introduction_comment;
        user_level = origin.user_level;
        card_masters_id = origin.card_masters_id;
        last_login_datetime = origin.last_login_datetime;
        already_friend = origin.already_friend;
        already_requested = origin.already_requested;
    }

    public int User_masters_id
    {
        get
        {
            return user_masters_id;
        }

        set
        {
            user_masters_id = value;
        }
    }

    public string Name
    {
        get
        {
            return name;
        }

        set
        {
            name = value;
        }
    }

    public string Introduction_comment
    {
        get
        {
            return introduction_comment;
        }

        set
        {
            introduction_comment = value;
        }
    }

    public int User_level
    {
        get
        {
            return user_level;
        }

        set
        {
            user_level = value;
        }
    }

    public int Card_masters_id
    {
        get
        {
            return card_masters_id;
        }

        set
        {
            card_masters_id = value;
        }
    }

    public string Last_login_datetime
    {
        get
        {
            return last_login_datetime;
        }

        set
        {
            last_login_datetime = value;
        }
    }

    public bool Already_friend
    {
        get
        {
            return already_friend;
        }

        set
        {
            already_friend = value;
        }
    }

    public bool Already_requested
    {
        get
        {
            return already_requested;
        }

        set
        {
            already_requested = value;
        }
    }
}
