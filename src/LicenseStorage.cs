/*
 * Stores string values by key in small XML files, one SerializableDictionary per path. Every Save
 * reads the whole file, sets one key and rewrites it; Load reads it and converts the value to the
 * requested type. A missing file reads as empty, so Load returns its default value.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using PJLinkTEST4common;
using UnityEngine;

/// <summary>
/// A key/value file (an XML SerializableDictionary) per path; relative paths start at Application.dataPath.
/// </summary>
public static class LicenseStorage
{
    static readonly XmlSerializer serializer = new XmlSerializer(typeof(SerializableDictionary<string, string>));

    static string Full(string path)
    {
        // For example, "..\\lic.xml" resolves to a file in the parent of Application.dataPath.
        return Path.GetFullPath(Path.Combine(Application.dataPath, path.Replace('\\', Path.DirectorySeparatorChar)));
    }

    static SerializableDictionary<string, string> Read(string full)
    {
        if (!File.Exists(full)) return new SerializableDictionary<string, string>();
        using (var reader = XmlReader.Create(full))
            return (SerializableDictionary<string, string>)serializer.Deserialize(reader);
    }

    public static bool Exist(string path)
    {
        return File.Exists(Full(path));
    }

    public static T Load<T>(string key, string path, T defaultValue)
    {
        string value;
        if (!Read(Full(path)).TryGetValue(key, out value)) return defaultValue;
        // Uses the invariant culture, as Save does, so "1.5" parses the same on any locale.
        return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
    }

    public static void Save<T>(string key, T value, string path)
    {
        string full = Full(path);
        var dict = Read(full);
        dict[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
        Directory.CreateDirectory(Path.GetDirectoryName(full));
        using (var writer = XmlWriter.Create(full))
            serializer.Serialize(writer, dict);
    }

    public static string ReadAllText(string path)
    {
        string full = Full(path);
        // A missing file gives an empty string; existing text is trimmed.
        return File.Exists(full) ? File.ReadAllText(full).Trim() : "";
    }
}
