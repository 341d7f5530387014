// 패치 데이터 받기: 받을 서버가 없으므로 게임에 들어있는 데이터(Resources)를 쓴다
public class PatchManager
{
	public static bool IsDone()
	{
		return true;
	}
}
