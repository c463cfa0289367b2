// Stand-in for UnityEngine.Resources and TextAsset: prefab templates and text files under <ContentPath>/Resources, blank placeholders for art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] data = new byte[0];

        internal TextAsset(byte[] data) { this.data = data; }

        public string text { get { return Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return data; } }
    }

    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".json", ".xml", ".bytes" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        static string Root { get { return Path.Combine(Engine.ContentPath, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            path = path.Replace('\\', '/').Trim('/');
            string file = Path.Combine(Root, path);
            bool component = typeof(Component).IsAssignableFrom(type);
            if ((type == typeof(Object) || type == typeof(GameObject) || component) && File.Exists(file + ".prefab"))
            {
                GameObject go = Cached("prefab:" + path, () =>
                {
                    Engine.makingTemplate++;
                    try { return SceneFile.Build(file + ".prefab", Path.GetFileName(path))[0]; }
                    finally { Engine.makingTemplate--; }
                }) as GameObject;
                return component ? go.GetComponent(type) : go;
            }
            if (type == typeof(Object) || type == typeof(TextAsset))
                foreach (string ext in textExtensions)
                    if (File.Exists(file + ext))
                    {
                        Object t = Cached("text:" + path, () => new TextAsset(File.ReadAllBytes(file + ext)));
                        t.name = Path.GetFileName(path);
                        return t;
                    }
            if (type == typeof(Object) || type == typeof(GameObject) || component || type == typeof(TextAsset)) return null;
            return Placeholder(type, Path.GetFileName(path));
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

        public static Object[] LoadAll(string path, Type type)
        {
            path = path.Replace('\\', '/').Trim('/');
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            var names = Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
                .Where(f => f.EndsWith(".prefab") || textExtensions.Contains(Path.GetExtension(f)))
                .Select(f => Path.GetRelativePath(Root, f).Replace('\\', '/'))
                .Select(f => f.Substring(0, f.Length - Path.GetExtension(f).Length))
                .Distinct().OrderBy(f => f, StringComparer.Ordinal);
            var list = new List<Object>();
            foreach (string n in names)
            {
                Object o = Load(n, type);
                if (o != null) list.Add(o);
            }
            return list.ToArray();
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }

        public static void UnloadAsset(Object assetToUnload) { }

        // A blank asset of the given type carrying only its name (the same one for the same type and name).
        internal static Object Placeholder(Type type, string name)
        {
            return Cached("art:" + type.FullName + ":" + name, () =>
            {
                if (type.IsAbstract) return null;
                Object o;
                try { o = (Object)Activator.CreateInstance(type, true); }
                catch (Exception) { o = (Object)RuntimeHelpers.GetUninitializedObject(type); }
                o.name = name;
                return o;
            });
        }

        static Object Cached(string key, Func<Object> make)
        {
            if (cache.TryGetValue(key, out Object o) && o != null) return o;
            return cache[key] = make();
        }

        internal static void Reset() { cache.Clear(); }
    }
}
