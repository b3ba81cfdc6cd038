// Stand-in for UnityEngine.Resources: loads the prefab text and placeholder art kept in Resources/ beside the program.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Resources
    {
        /// <summary>
        /// Resolves a Resources path one folder at a time, ignoring case, under the Resources
        /// folder beside the program, and tries the extensions in the order listed here. Every
        /// answer is cached, null included. Prefabs are built from an indented text with one object
        /// a line rather than from Unity's serialized assets, and image files decode to textures.
        /// </summary>
        static readonly string[] s_extensions = { ".prefab", ".png", ".jpg", ".mat", ".wav" };
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        /// <summary>The asset at path (case-insensitive, no extension), loaded once and kept; null when there is none.</summary>
        public static Object Load(string path)
        {
            if (s_cache.TryGetValue(path, out var asset)) return asset;
            string file = Locate(path);
            if (file != null)
            {
                string name = Path.GetFileNameWithoutExtension(file);
                switch (Path.GetExtension(file).ToLowerInvariant())
                {
                    case ".prefab": asset = ParsePrefab(File.ReadAllText(file), name); break;
                    // Nothing is read from a .mat file; an empty Material stands for any of them.
                    case ".mat": asset = new Material(); break;
                    // Every clip gets a length of one second, whatever the file holds, where Unity
                    // takes the clip's real duration.
                    case ".wav": asset = new AudioClip { length = 1f }; break;
                    default:
                        var tex = new Texture2D(1, 1);
                        tex.LoadImage(File.ReadAllBytes(file));
                        asset = tex;
                        break;
                }
                asset.name = name;
            }
            s_cache[path] = asset;
            return asset;
        }

        public static T Load<T>(string path) where T : Object => Load(path) as T;

        /// <summary>Assets stay cached, so there is nothing to unload.</summary>
        public static void UnloadUnusedAssets() { }

        static string Locate(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            string[] parts = path.Split('/');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                if (!Directory.Exists(dir)) return null;
                dir = Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
                if (dir == null) return null;
            }
            if (!Directory.Exists(dir) || parts[parts.Length - 1].Length == 0) return null;
            string[] files = Directory.GetFiles(dir);
            foreach (string ext in s_extensions)
                foreach (string f in files)
                    if (string.Equals(Path.GetFileName(f), parts[parts.Length - 1] + ext, StringComparison.OrdinalIgnoreCase)) return f;
            return null;
        }

        /// <summary>
        /// Builds a prefab asset from its text: one object a line, two spaces of indent per level,
        /// `name [key=value ...] [Component ...] [Component(field=value;field=value) ...]`.
        /// </summary>
        internal static GameObject ParsePrefab(string text, string name)
        {
            bool wasAsset = GameObject.s_creatingAsset;
            GameObject.s_creatingAsset = true;
            try
            {
                GameObject root = null;
                var stack = new List<Transform>();
                var links = new List<(Component owner, MemberInfo member, Type type, string path)>();
                var inactive = new List<GameObject>();
                string[] lines = text.Split('\n');
                for (int n = 0; n < lines.Length; n++)
                {
                    string line = lines[n].TrimEnd('\r', ' ', '\t');
                    string body = line.TrimStart(' ');
                    if (body.Length == 0 || body[0] == '#') continue;
                    int depth = (line.Length - body.Length) / 2;
                    if ((depth == 0) != (root == null) || depth > stack.Count)
                        throw new FormatException($"prefab {name} line {n + 1}: bad indent");
                    List<string> tokens = Tokens(body);
                    var go = new GameObject(tokens[0]);
                    var keys = new List<string>();
                    foreach (string token in tokens.Skip(1))
                    {
                        int paren = token.IndexOf('(');
                        if (paren < 0 && token.Contains('=')) { keys.Add(token); continue; }
                        string typeName = paren < 0 ? token : token.Substring(0, paren);
                        Type type = FindType(typeName) ?? throw new FormatException($"prefab {name} line {n + 1}: no component {typeName}");
                        Component c = go.GetComponent(type) ?? go.AddComponent(type);
                        if (paren < 0) continue;
                        foreach (string assign in token.Substring(paren + 1, token.Length - paren - 2).Split(';'))
                        {
                            int eq = assign.IndexOf('=');
                            string field = assign.Substring(0, eq).Trim(), value = assign.Substring(eq + 1);
                            MemberInfo m = (MemberInfo)type.GetField(field) ?? type.GetProperty(field)
                                ?? throw new FormatException($"prefab {name} line {n + 1}: {typeName} has no {field}");
                            Type mt = m is FieldInfo fi ? fi.FieldType : ((PropertyInfo)m).PropertyType;
                            if (typeof(GameObject).IsAssignableFrom(mt) || typeof(Component).IsAssignableFrom(mt)) links.Add((c, m, mt, value));
                            else Set(c, m, Value(mt, value));
                        }
                    }
                    if (depth == 0) { root = go; if (name != null) go.name = name; }
                    else go.transform.SetParent(stack[depth - 1], false);
                    stack.RemoveRange(depth, stack.Count - depth);
                    stack.Add(go.transform);
                    foreach (string key in keys)
                    {
                        string k = key.Substring(0, key.IndexOf('=')), v = key.Substring(k.Length + 1);
                        switch (k)
                        {
                            case "tag": go.tag = v; break;
                            case "active": if (!bool.Parse(v)) inactive.Add(go); break;
                            case "pos": go.transform.localPosition = (Vector3)Value(typeof(Vector3), v); break;
                            case "rot": go.transform.localRotation = Quaternion.Euler((Vector3)Value(typeof(Vector3), v)); break;
                            case "scale": go.transform.localScale = (Vector3)Value(typeof(Vector3), v); break;
                            default: throw new FormatException($"prefab {name} line {n + 1}: unknown key {k}");
                        }
                    }
                }
                if (root == null) throw new FormatException($"prefab {name} is empty");
                foreach (var (owner, member, type, path) in links)
                {
                    Transform t = owner.transform.Find(path) ?? throw new FormatException($"prefab {name}: {owner.name} has no {path}");
                    object target = type == typeof(GameObject) ? t.gameObject : type.IsInstanceOfType(t) ? t : (object)t.gameObject.GetComponent(type);
                    Set(owner, member, target ?? throw new FormatException($"prefab {name}: {path} has no {type.Name}"));
                }
                foreach (var go in inactive) go.SetActive(false);
                return root;
            }
            finally { GameObject.s_creatingAsset = wasAsset; }
        }

        /// <summary>Splits a line at spaces outside parentheses.</summary>
        static List<string> Tokens(string body)
        {
            var tokens = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i <= body.Length; i++)
            {
                if (i == body.Length || (body[i] == ' ' && depth == 0))
                {
                    if (i > start) tokens.Add(body.Substring(start, i - start));
                    start = i + 1;
                }
                else if (body[i] == '(') depth++;
                else if (body[i] == ')') depth--;
            }
            return tokens;
        }

        static void Set(Component c, MemberInfo m, object value)
        {
            if (m is FieldInfo f) f.SetValue(c, value);
            else ((PropertyInfo)m).SetValue(c, value);
        }

        static object Value(Type t, string v)
        {
            if (t == typeof(string)) return v;
            if (t.IsEnum) return Enum.Parse(t, v);
            if (t.IsPrimitive) return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
            float[] f = v.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            if (t == typeof(Vector3)) return new Vector3(f[0], f[1], f[2]);
            if (t == typeof(Vector2)) return new Vector2(f[0], f[1]);
            if (t == typeof(Color)) return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1f);
            throw new FormatException("no prefab value for " + t.Name);
        }

        /// <summary>A component type by simple name: the engine's own first, then the game's (Unity's Assembly-CSharp).</summary>
        static Type FindType(string name)
        {
            if (s_types.TryGetValue(name, out Type found)) return found;
            Assembly engine = typeof(GameObject).Assembly;
            found = engine.GetType("UnityEngine." + name) ?? engine.GetType("UnityEngine.UI." + name) ?? Search(name);
            if (found == null)
            {
                try { Assembly.Load("Assembly-CSharp"); } catch (IOException) { }
                found = Search(name);
            }
            if (found != null) s_types[name] = found;
            return found;
        }

        static Type Search(string name)
        {
            var types = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .Where(t => t.Name == name && typeof(Component).IsAssignableFrom(t)).ToList();
            return types.FirstOrDefault(t => t.Namespace == null) ?? types.FirstOrDefault();
        }
    }
}
