using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AB包管理. Reads the bundle config, which names the bundle of each asset path. Bundles are built
/// by the Unity editor; a build that ships none has no config, and assets load by path.
/// </summary>
public class AssetBundleManager : Singleton<AssetBundleManager>
{
    /// <summary>
    /// Asset path to bundle name, one "path bundle" pair a line in Resources/AssetBundleConfig.
    /// </summary>
    protected Dictionary<string, string> m_ResourceItemDic = new Dictionary<string, string>();

    /// <summary>
    /// Returns whether a config was shipped and read.
    /// </summary>
    public bool LoadAssetBundleConfig()
    {
        m_ResourceItemDic.Clear();
        TextAsset config = Resources.Load<TextAsset>("AssetBundleConfig");
        if (config == null)
        {
            return false;
        }
        foreach (string line in config.text.Split('\n'))
        {
            string[] pair = line.Trim().Split(' ');
            if (pair.Length == 2)
            {
                m_ResourceItemDic[pair[0]] = pair[1];
            }
        }
        return true;
    }
}
