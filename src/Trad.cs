using UnityEngine;

/// <summary>
/// Texts of the game, read from Resources/trad.json.
/// </summary>
public class Trad
{
    static JSONObject texts;

    public static string GetText(string key)
    {
        if (texts == null)
            texts = JSONObject.Create(Resources.Load<TextAsset>("trad").text);
        return texts[key].str;
    }
}
