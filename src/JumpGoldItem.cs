/*
 * Animates a coin that arcs from pos to a point up to 0.5 units left or right, then moves to
 * finalPos and is released through ObjectManager.
 */
using UnityEngine;
using DG.Tweening;

public class JumpGoldItem : BaseUItem
{
    public void Init(Vector2 pos, Vector2 finalPos)
    {
        var targertPos = pos + Vector2.right * Random.Range(-0.5f, 0.5f);
        MonoSingleton<SoundManager>.Instance.PlayEffectSound("goldfall.wav");
        DOTween.To(value =>
        {
            transform.position = Parabola(pos, targertPos, 0.5f, value);
        }, 0f, 1f, 0.5f).SetEase(Ease.Linear).OnComplete(()=> {
            transform.DOMove(finalPos, 0.3f).OnComplete(()=> {
                Singleton<ObjectManager>.Instance.ReleaseObject(gameObject);
            });
        });
    }

    public static Vector3 Parabola(Vector3 start, Vector3 end, float height, float t)
    {
        // f(x) = 4h(x - x²) is 0 at both ends and h at x = 0.5, so with height 0.5 the arc peaks
        // 0.5 above the straight line at mid flight.
        System.Func<float, float> f = x => 4 * (-height * x * x + height * x);

        var mid = Vector3.Lerp(start, end, t);

        return new Vector3(mid.x, f(t) + Mathf.Lerp(start.y, end.y, t), mid.z);
    }

    public static Vector2 Parabola(Vector2 start, Vector2 end, float height, float t)
    {
        System.Func<float, float> f = x => 4 * (-height * x * x + height * x);

        var mid = Vector2.Lerp(start, end, t);

        return new Vector2(mid.x, f(t) + Mathf.Lerp(start.y, end.y, t));
    }
}
