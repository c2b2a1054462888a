using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 热更管理. Reads the game's version, and checks the patch server for patch files and downloads
/// them. The patch server is the folder that the HOTPATCH_DIR setting names: its patchlist.txt
/// holds the patch version, its description, then one file name a line. With no setting there is
/// no patch. Files download to Download/ under the persistent data path.
/// </summary>
public class HotPathchManager : Singleton<HotPathchManager>
{
    private const string PATCHLIST = "patchlist.txt";

    // The patch server's folder, from the HOTPATCH_DIR setting; null without one.
    private string m_PatchDir;

    public string CurrentVersion;

    /// <summary>
    /// The patch that CheckVersion found, null without one.
    /// </summary>
    public Patches CurrentPatches;

    public bool m_StartDownLoad = false;

    /// <summary>
    /// No bundle is packed inside the build, so there is nothing to unpack: this stays false.
    /// </summary>
    public bool m_StartUnpack = false;

    public float AlreadyUnPackSize;

    // Sizes in KB.
    private float m_LoadSumSize;
    private float m_AlreadyLoadSize;

    public void Init(MonoBehaviour mono)
    {
        m_PatchDir = Environment.GetEnvironmentVariable("HOTPATCH_DIR");
    }

    /// <summary>
    /// Reads the version shipped in Resources/version.txt, e.g. "1.0.0".
    /// </summary>
    public void ReadVersion()
    {
        TextAsset versionTex = Resources.Load<TextAsset>("version");
        if (versionTex == null)
        {
            Debug.LogError("未读到本地版本！");
            return;
        }
        CurrentVersion = versionTex.text.Trim();
    }

    /// <summary>
    /// Reads the patch server's list; hotCallBack gets whether a patch file is still to download.
    /// </summary>
    public void CheckVersion(Action<bool> hotCallBack = null)
    {
        CurrentPatches = null;
        string dir = m_PatchDir;
        if (!string.IsNullOrEmpty(dir) && File.Exists(Path.Combine(dir, PATCHLIST)))
        {
            string[] lines = File.ReadAllLines(Path.Combine(dir, PATCHLIST));
            Patches patches = new Patches { Version = lines[0].Trim(), Des = lines.Length > 1 ? lines[1] : "" };
            for (int i = 2; i < lines.Length; i++)
            {
                string name = lines[i].Trim();
                // A file already downloaded whole is not fetched again.
                if (name != "" && (!File.Exists(DownLoadPath(name)) || new FileInfo(DownLoadPath(name)).Length != new FileInfo(Path.Combine(dir, name)).Length))
                {
                    patches.Files.Add(Path.Combine(dir, name));
                }
            }
            if (patches.Files.Count > 0)
            {
                CurrentPatches = patches;
            }
        }
        if (hotCallBack != null)
        {
            hotCallBack(CurrentPatches != null);
        }
    }

    string DownLoadPath(string name)
    {
        return Path.Combine(Application.persistentDataPath, "Download", name);
    }

    /// <summary>
    /// Downloads allPatch (the files of CurrentPatches when null), one a frame, then takes the
    /// patch's version and calls callBack.
    /// </summary>
    public IEnumerator StartDownLoadAB(Action callBack, List<string> allPatch = null)
    {
        if (allPatch == null)
        {
            allPatch = CurrentPatches.Files;
        }
        m_LoadSumSize = 0;
        m_AlreadyLoadSize = 0;
        foreach (string file in allPatch)
        {
            m_LoadSumSize += new FileInfo(file).Length / 1024f;
        }
        m_StartDownLoad = true;
        foreach (string file in allPatch)
        {
            yield return null;
            string target = DownLoadPath(Path.GetFileName(file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target, true);
            m_AlreadyLoadSize += new FileInfo(file).Length / 1024f;
        }
        m_StartDownLoad = false;
        CurrentVersion = CurrentPatches.Version;
        if (callBack != null)
        {
            callBack();
        }
    }

    /// <summary>
    /// Downloaded share of the patch, 0..1.
    /// </summary>
    public float GetProgress()
    {
        return m_LoadSumSize == 0 ? 0 : m_AlreadyLoadSize / m_LoadSumSize;
    }

    /// <summary>
    /// KB downloaded so far.
    /// </summary>
    public float GetLoadSize()
    {
        return m_AlreadyLoadSize;
    }

    public float GetUnpackProgress()
    {
        return 1;
    }
}

/// <summary>
/// One patch from the server: its version, description and files.
/// </summary>
public class Patches
{
    public string Version;
    public string Des;
    public List<string> Files = new List<string>();
}
