// Stand-in for the Unity engine (UnityEngine): Resources.Load from the Resources folder beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using StandIn;

namespace UnityEngine
{
    public partial class Resources
    {
        static readonly string[] ImageExts = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".bmp", ".gif", ".tif", ".exr" };
        public static string Root => Engine.Setting("STANDIN_RESOURCES_DIR", Path.Combine(AppContext.BaseDirectory, "Resources"));

        static string FindFile(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            var full = Path.Combine(Root, path.Replace('\\', '/'));
            var dir = Path.GetDirectoryName(full);
            var stem = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (var f in Directory.GetFiles(dir))
            {
                if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                if (Path.GetFileNameWithoutExtension(f) == stem) return f;
            }
            return null;
        }

        static bool IsImage(string file) => Array.IndexOf(ImageExts, Path.GetExtension(file).ToLowerInvariant()) >= 0;

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            var file = FindFile(path);
            if (file == null) return null;
            var type = systemTypeInstance ?? typeof(Object);
            var name = Path.GetFileNameWithoutExtension(file);
            if (IsImage(file))
            {
                if (type.IsAssignableFrom(typeof(Texture2D)) || type == typeof(Texture))
                    return new Texture2D(64, 64) { name = name };
                if (type.IsAssignableFrom(typeof(Sprite)))
                {
                    var tex = new Texture2D(64, 64) { name = name };
                    var s = Sprite.Create(tex, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
                    s.name = name;
                    return s;
                }
                return null;
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                var bytes = File.ReadAllBytes(file);
                return new TextAsset(bytes) { name = name };
            }
            return null;
        }
        /// <summary>
        /// Returns an already finished operation and frees nothing, unlike Unity, which unloads
        /// unused assets asynchronously.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => AsyncOperation.Done();
    }
}
