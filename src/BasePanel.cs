using UnityEngine;

/// <summary>
/// Base of the panel components that sit on each window prefab's root and bind its controls.
/// </summary>
public class BasePanel : MonoBehaviour
{
}
