using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The game's texts by key, in groups (BUILDER for the screens' own texts, ERRORS, MESSAGES,
/// CHARACTERS...), read once from the table in the game's data folder: a JSON object of groups,
/// each an object of key and text. A key the table does not hold gives the key itself.
/// </summary>
public static class Language
{
    public const string TABLE_PATH = "Localization/Language.json";

    private static Dictionary<string, Dictionary<string, string>> _table;

    public static string Get(string key, string group = "BUILDER")
    {
        if (_table == null)
        {
            string path = Path.Combine(Application.dataPath, TABLE_PATH);
            _table = File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path))
                : new Dictionary<string, Dictionary<string, string>>();
        }
        Dictionary<string, string> texts;
        string text;
        if (key != null && _table.TryGetValue(group, out texts) && texts.TryGetValue(key, out text))
        {
            return text;
        }
        Debug.LogWarning("[Language] no text for " + group + "/" + key);
        return key;
    }
}
