// Stand-in for DOTween's enums and delegates (DG.Tweening): only the values the game names.
namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        WorldAxisAdd,
        LocalAxisAdd
    }

    public enum PathType
    {
        Linear,
        CatmullRom
    }
}

namespace DG.Tweening.Core
{
    // DOTween's getter and setter delegates for DOTween.To.
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Options
{
    // DOTween's options for vector and float tweens: here only whether the value snaps to whole numbers.
    public struct VectorOptions
    {
        public bool snapping;
    }
}
