// Stand-in for DOTween (DG.Tweening): TweenCallback, what a tween or sequence calls back.
namespace DG.Tweening
{
    public delegate void TweenCallback();
}
