/// <summary>
/// What kind of object a prefab is instantiated as. The callers tag their loads with these; the
/// pool treats every kind alike.
/// </summary>
public enum ResourceType
{
    RES_Dynamic,
    RES_Sound,
    UIPrefab,
    Prefab,
    PREFAB,
    HostResource,
    ELIMITIHP,
}
