// 현지화 문자열 (Localization 표) 에 인자를 넣어 돌려준다
public class Locale
{
	public static string Get(string key, params object[] args)
	{
		string text = Localization.Get(key);
		return args == null || args.Length == 0 ? text : string.Format(text, args);
	}
}
