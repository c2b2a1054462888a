using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 配置表管理. Loads the exported tables (protobuf .bytes) by path and keeps each one until Clear.
/// </summary>
public class ConfigManager : Singleton<ConfigManager>
{
    /// <summary>
    /// Folder of the exported tables; a table's file is its class name + ".bytes".
    /// </summary>
    private const string BinaryPath = "Assets/GameData/Data/ProtobufData/";

    protected Dictionary<string, ExcelBase> m_AllExcelData = new Dictionary<string, ExcelBase>();

    public void Clear()
    {
        m_AllExcelData.Clear();
    }

    /// <summary>
    /// Reads the table at path and builds its lookups. A path already loaded returns the table kept
    /// for it; a missing or unreadable file logs and returns null.
    /// </summary>
    public T LoadBinary<T>(string path) where T : ExcelBase
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        ExcelBase loaded;
        if (m_AllExcelData.TryGetValue(path, out loaded))
        {
            return loaded as T;
        }
        TextAsset textAsset = Singleton<ResourceManager>.Instance.LoadResource<TextAsset>(path);
        if (textAsset == null)
        {
            Debug.LogError("配置表不存在：" + path);
            return null;
        }
        T data;
        using (MemoryStream stream = new MemoryStream(textAsset.bytes))
        {
            data = ProtoBuf.Serializer.Deserialize<T>(stream);
        }
        data.Init();
        m_AllExcelData.Add(path, data);
        return data;
    }

    /// <summary>
    /// The table loaded from path, or null when it is not loaded.
    /// </summary>
    public T FindDataByName<T>(string path) where T : ExcelBase
    {
        ExcelBase data;
        m_AllExcelData.TryGetValue(path, out data);
        return data as T;
    }

    /// <summary>
    /// The table of class T, loaded from its conventional path when nothing has loaded it yet.
    /// </summary>
    public T GetDataByClassName<T>() where T : ExcelBase
    {
        string path = BinaryPath + typeof(T).Name + ".bytes";
        T data = FindDataByName<T>(path);
        if (data == null)
        {
            data = LoadBinary<T>(path);
        }
        return data;
    }
}
