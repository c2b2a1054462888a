// Stand-in for the Unity engine (not the engine itself): assets by path from the project's Assets
// folder, as the editor's AssetDatabase and Resources load them. Art and sound are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    internal static class Assets
    {
        static string root;
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] texts = { ".bytes", ".txt", ".xml", ".json" };
        static readonly string[] images = { ".png", ".jpg", ".psd", ".tga" };
        static readonly string[] sounds = { ".mp3", ".wav", ".ogg" };
        internal static readonly string[] extensions = new[] { ".prefab" }.Concat(texts).Concat(images).Concat(sounds).ToArray();

        // The first folder holding Assets/, walking up from the working directory.
        internal static string ProjectRoot
        {
            get
            {
                if (root != null) return root;
                for (string d = Directory.GetCurrentDirectory(); d != null; d = Path.GetDirectoryName(d))
                    if (Directory.Exists(Path.Combine(d, "Assets"))) return root = d;
                throw new DirectoryNotFoundException("No Assets folder in " + Directory.GetCurrentDirectory() + " or above it");
            }
        }

        internal static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path)) return null;
            path = path.Replace('\\', '/');
            string ext = Path.GetExtension(path).ToLowerInvariant();
            string file = Path.Combine(ProjectRoot, path);
            bool image = images.Contains(ext);
            if (!cache.TryGetValue(path, out Object asset) || !Object.Alive(asset))
            {
                string name = Path.GetFileNameWithoutExtension(path);
                // Images and sounds load here even when their file does not exist, whereas Unity
                // gives null for a missing asset.
                if (image) asset = new Sprite { name = name };
                else if (sounds.Contains(ext)) asset = new AudioClip { name = name };
                else if (!File.Exists(file)) return null;
                else if (ext == ".prefab") asset = Prefab.Load(file, path);
                else if (texts.Contains(ext)) asset = new TextAsset(name, File.ReadAllBytes(file));
                else return null;
                cache[path] = asset;
            }
            return type.IsInstanceOfType(asset) ? asset : null;
        }
    }

    public static class Resources
    {
        // Looks in Assets/Resources/ for the name with any asset extension.
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        static Object Load(string path, Type type)
        {
            string basePath = "Assets/Resources/" + path;
            // The first existing file in this extension order decides the result. If its type is
            // wrong the result is null, even when another file of that name has the requested
            // type, which Unity would return.
            foreach (string ext in Assets.extensions)
                if (File.Exists(Path.Combine(Assets.ProjectRoot, basePath + ext)))
                    return Assets.Load(basePath + ext, type);
            return null;
        }
    }
}

namespace UnityEditor
{
    public static class AssetDatabase
    {
        public static T LoadAssetAtPath<T>(string assetPath) where T : UnityEngine.Object =>
            (T)UnityEngine.Assets.Load(assetPath, typeof(T));
    }
}
