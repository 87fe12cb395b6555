/// <summary>
/// チュートリアルロードシーンのモデル
/// </summary>
using UnityEngine;
public class TutorialLoadModel : Model
{
    /// <summary>
    /// Holds no data of its own; the scene casts incoming data to this type before starting the
    /// controller.
    /// </summary>
    public TutorialLoadModel() : base()
    {
    }
}
