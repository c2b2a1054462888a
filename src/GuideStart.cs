/*
 * A scene-resident MonoSingleton that hosts and stops GuideManager's step coroutines.
 */
using UnityEngine;

public class GuideStart : MonoSingleton<GuideStart>
{
    protected override void Awake()
    {
        base.Awake();
    }
}
