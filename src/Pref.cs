/*
 * Stores ints and objects in PlayerPrefs so they last across runs; objects are written as XML text
 * by XmlSerializer under a string key and read back by the same route.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Saved values, kept through PlayerPrefs so that they last across runs. Objects are stored as XML.
/// </summary>
public static class Pref
{
    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static T GetObj<T>(string key)
    {
        // The key must exist, since GetString throws on a missing key; check HasKey first.
        using (var reader = new StringReader(PlayerPrefs.GetString(key)))
            return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
    }

    public static void SetObj<T>(string key, T value)
    {
        using (var writer = new StringWriter())
        {
            // Serializes as T, so reading back needs the same T.
            new XmlSerializer(typeof(T)).Serialize(writer, value);
            PlayerPrefs.SetString(key, writer.ToString());
        }
    }
}
