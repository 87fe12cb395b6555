namespace SSV3
{
    /// <summary>
    /// The novels that a ToNovel button can be set to open. Only the label type is used: no
    /// label is named in the code, so the list is empty.
    /// </summary>
    public class NovelArchive
    {
        public enum NovelLabel
        {
        }
    }
}
