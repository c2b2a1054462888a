using UnityEngine;

/// <summary>
/// Hands a control effect to its caller once EffectManager has loaded it.
/// </summary>
public delegate void OnControllEffectLoadFinsh(GameObject obj);
