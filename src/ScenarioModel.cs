/*
 * Chapter model that carries the novel source to play and an optional ending source; the copy
 * constructor copies both.
 */
using UnityEngine;

[System.Serializable]
public class ScenarioModel : ChapterModel
{
	public TextAsset source;
	public TextAsset end_source;

	public ScenarioModel() : base()
	{
	}

	public ScenarioModel(ScenarioModel origin) : base(origin)
	{
		if (origin == null)
		{
			return;
		}
		this.source = origin.source;
		this.end_source = origin.end_source;
	}
}
