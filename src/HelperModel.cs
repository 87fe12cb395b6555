/// <summary>
/// Holds one helper's status, card and user master id. The copy constructor passes origin's status
/// and card to their own copy constructors rather than sharing the references.
/// </summary>
internal class HelperModel : Model
{
	private UserStatusModel status;

	private UserCardModel card;

	private int user_master_id;

	public HelperModel()
	{
	}

	public HelperModel(HelperModel origin) : base(origin)
	{
		if (origin == null) { return; }
		status = new UserStatusModel(origin.status);
		card = new UserCardModel(origin.card);
		user_master_id = origin.user_master_id;
	}

	internal UserStatusModel Status
	{
		get{ return status; }
		set{ status = value; }
	}
	public UserCardModel Card
	{
		get{ return card; }
		set{ card = value; }
	}
	public int UserMasterId
	{
		get{ return user_master_id; }
		set{ user_master_id = value; }
	}
}
