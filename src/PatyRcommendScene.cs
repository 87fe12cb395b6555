/// <summary>
/// Scene that passes its incoming model to the recommend controller on load.
/// </summary>
public class PatyRcommendScene : UIScene
{
    public PatyRcommendController controller;

    //カードおすすめ画面に値渡す
    public override void Load(IModel data)
    {
        controller.Dispatch((PatyRcommendModel)data);
    }
}
