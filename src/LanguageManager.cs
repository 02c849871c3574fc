using UnityEngine;

/// <summary>
/// Texts by key from the language file in Resources.
/// </summary>
public class LanguageManager : Singleton<LanguageManager>
{
	private JSONObject _texts;

	public override void SingletonAwake()
	{
		_texts = new JSONObject(Resources.Load<TextAsset>("Language").text);
	}

	/// <summary>
	/// A key with no text is shown as it is.
	/// </summary>
	public string GetText(string key)
	{
		return _texts.HasField(key) ? _texts[key].str : key;
	}
}
