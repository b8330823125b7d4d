/*
 * Gives the text a player sees for each key the game uses. The texts are data: the English file
 * Resources/language/English.json, read once on first use. Its "text" object maps each key to
 * its text and its "push" list holds the reminder texts sent as push notifications, in turn.
 * A key the file does not know comes back as itself. GetInstance creates the manager on its own
 * object when none exists; LoadPanel later renames that object.
 */
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;

public class LanguageMananger : MonoBehaviour
{
    private static LanguageMananger instance;

    private static readonly string LanguagePath = "language/English";

    private Dictionary<string, string> _texts;

    private List<string> _pushTexts;

    public static LanguageMananger GetInstance()
    {
        if (instance == null)
        {
            GameObject languageObj = new GameObject();
            languageObj.name = "LanguageMananger";
            instance = languageObj.AddComponent<LanguageMananger>();
            DontDestroyOnLoad(languageObj);
        }
        return instance;
    }

    public string GetString(string key)
    {
        Load();
        string text;
        if (key != null && _texts.TryGetValue(key, out text))
        {
            return text;
        }
        return key;
    }

    /// <summary>
    /// Puts the text for key into the label.
    /// </summary>
    public static void Get(Text text, string key)
    {
        if (text == null)
        {
            return;
        }
        text.text = GetInstance().GetString(key);
    }

    /// <summary>
    /// The push text of a slot; the slots go round when index passes the last one.
    /// </summary>
    public static string GetPushText(int index)
    {
        LanguageMananger manager = GetInstance();
        manager.Load();
        int count = manager._pushTexts.Count;
        if (count == 0)
        {
            return string.Empty;
        }
        index = index % count;
        if (index < 0)
        {
            index += count;
        }
        return manager._pushTexts[index];
    }

    private void Load()
    {
        if (_texts != null)
        {
            return;
        }
        _texts = new Dictionary<string, string>();
        _pushTexts = new List<string>();

        TextAsset file = Resources.Load<TextAsset>(LanguagePath);
        if (file == null)
        {
            SNKDebuger.LogWarning("Language file missing: " + LanguagePath);
            return;
        }

        JsonDocumentOptions options = new JsonDocumentOptions();
        options.CommentHandling = JsonCommentHandling.Skip;
        options.AllowTrailingCommas = true;
        using (JsonDocument document = JsonDocument.Parse(file.text, options))
        {
            JsonElement root = document.RootElement;
            JsonElement section;
            if (root.TryGetProperty("text", out section))
            {
                foreach (JsonProperty entry in section.EnumerateObject())
                {
                    _texts[entry.Name] = entry.Value.GetString();
                }
            }
            if (root.TryGetProperty("push", out section))
            {
                foreach (JsonElement entry in section.EnumerateArray())
                {
                    _pushTexts.Add(entry.GetString());
                }
            }
        }
    }
}
