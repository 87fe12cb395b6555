/*
 * Adds a confirmation password to the transfer model. Copying from null keeps the defaults, and
 * the match check is an exact string equality.
 */
using UnityEngine;

public class TakeoverSettingModel : TakeoverModel
{
	public string confPassword = string.Empty;

	public TakeoverSettingModel(TakeoverSettingModel origin) : base(origin)
	{
		if (origin == null)
		{
			return;
		}

		takeoverId = origin.takeoverId;
		takeoverPassword = origin.takeoverPassword;
		confPassword = origin.confPassword;
	}

	public bool IsMutchPassAndConfPass()
	{
		if (confPassword == takeoverPassword)
		{
			return true;
		}
		return false;
	}
}
