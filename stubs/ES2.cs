// Stands in for Easy Save 2, a bought Unity plug-in that no registry serves. Each id is
// "path.sav?tag=name"; the file at that path keeps one "name=value" line a tag.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class ES2
{
    /// <summary>
    /// A null value is kept as absent.
    /// </summary>
    public static void Save(object value, string id)
    {
        string path, tag;
        Dictionary<string, string> tags = Read(id, out path, out tag);
        tags.Remove(tag);
        if (value != null)
            tags[tag] = Format(value);
        File.WriteAllLines(path, tags.Select(t => t.Key + "=" + t.Value));
    }

    public static bool Exists(string id)
    {
        string path, tag;
        return Read(id, out path, out tag).ContainsKey(tag);
    }

    public static T Load<T>(string id)
    {
        string path, tag;
        string text = Read(id, out path, out tag)[tag];
        float[] f = text.Split(' ').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        object value;
        if (typeof(T) == typeof(Vector3))
            value = new Vector3(f[0], f[1], f[2]);
        else if (typeof(T) == typeof(Vector2))
            value = new Vector2(f[0], f[1]);
        else if (typeof(T) == typeof(Texture2D))
            value = new Texture2D((int)f[0], (int)f[1]);
        else
            value = Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
        return (T)value;
    }

    static string Format(object value)
    {
        float[] f;
        if (value is Vector3)
        {
            Vector3 v = (Vector3)value;
            f = new[] { v.x, v.y, v.z };
        }
        else if (value is Vector2)
        {
            Vector2 v = (Vector2)value;
            f = new[] { v.x, v.y };
        }
        else if (value is Texture2D)
        {
            Texture2D t = (Texture2D)value;
            f = new float[] { t.width, t.height };
        }
        else
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        return string.Join(" ", f.Select(n => n.ToString(CultureInfo.InvariantCulture)));
    }

    static Dictionary<string, string> Read(string id, out string path, out string tag)
    {
        string[] parts = id.Split(new[] { "?tag=" }, StringSplitOptions.None);
        path = parts[0];
        tag = parts[1];
        Dictionary<string, string> tags = new Dictionary<string, string>();
        if (File.Exists(path))
        {
            foreach (string line in File.ReadAllLines(path))
                tags[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
        }
        return tags;
    }
}
