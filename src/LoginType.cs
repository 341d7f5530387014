namespace XJ_Define_Util
{
	// PlayerInfo.eLoginType 과 같은 값
	public enum LoginType
	{
		NOT_LOGIN = PlayerInfo.eLoginType.Guest,
		OFFLINE = PlayerInfo.eLoginType.Offline,
		LOGINED = PlayerInfo.eLoginType.Online,
	}
}
