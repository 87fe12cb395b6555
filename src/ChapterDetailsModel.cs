/// <summary>
/// Copy-constructs a model by handing the origin to the base Model and adds nothing else.
/// </summary>
public class ChapterDetailsModel : Model
{
    public ChapterDetailsModel(ChapterDetailsModel origin) : base(origin)
    {
        if (origin == null) return;
    }
}
