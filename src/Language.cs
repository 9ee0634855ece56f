using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's strings by key, read from Resources/Languages/English.txt, one key=text a line. A key
/// with no string comes back as it is.
/// </summary>
public static class Language
{
    static Dictionary<string, string> strings;

    public static string Get(string key)
    {
        if (strings == null)
        {
            strings = new Dictionary<string, string>();
            TextAsset file = Resources.Load("Languages/English") as TextAsset;
            foreach (string line in file.text.Split('\n'))
            {
                int split = line.IndexOf('=');
                if (split > 0)
                {
                    strings[line.Substring(0, split)] = line.Substring(split + 1).Trim();
                }
            }
        }
        string text;
        return strings.TryGetValue(key, out text) ? text : key;
    }
}
