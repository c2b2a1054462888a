/// <summary>
/// 异步加载优先级
/// </summary>
public enum LoadResPriority
{
    RES_HIGHEST,
    RES_HIGHT,
}
