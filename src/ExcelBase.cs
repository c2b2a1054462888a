/// <summary>
/// Base of every exported table. The subclasses carry the Proto and Xml attributes of their rows.
/// </summary>
[System.Serializable]
public class ExcelBase
{
    /// <summary>
    /// Builds placeholder rows in the editor before a sheet exists.
    /// </summary>
    public virtual void Construction() { }

    /// <summary>
    /// Builds the lookups after the table is loaded; ConfigManager calls it once per load.
    /// </summary>
    public virtual void Init() { }
}
