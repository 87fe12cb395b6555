// What the news page screen opens: the page path under the static-file host, and whether the
// screen shows its back button.
public class NewsModel : Model
{
    public string target;
    public bool back;
}
