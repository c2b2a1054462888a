using ProtoBuf;

/// <summary>
/// The task table is loaded with the others; the game has no task rows to read yet.
/// </summary>
[System.Serializable]
[ProtoContract]
public class TaskData : ExcelBase
{
}
