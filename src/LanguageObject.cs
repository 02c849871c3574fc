/// <summary>
/// A value to put in place of a key in a translated text; translate tells whether the value is a
/// language key itself.
/// </summary>
public class LanguageObject
{
	public bool translate;
	public string key;
	public string value;

	public LanguageObject(bool translate, string key, string value)
	{
		this.translate = translate;
		this.key = key;
		this.value = value;
	}
}
