// The game's shared constants: the sorting orders of the in-game sprites.
public static class Define
{
	public enum eSort
	{
		Unit,
		ThrowWeapon,
		AfterEffect
	}
}
