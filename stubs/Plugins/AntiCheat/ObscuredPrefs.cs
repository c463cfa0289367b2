// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredPrefs (PlayerPrefs with obscured values). The game only
// names it in an alias (LormevexServerConnecter.cs) and calls none of its members; any it called would hand on
// to UnityEngine.PlayerPrefs.
namespace CodeStage.AntiCheat.Storage
{
	public static class ObscuredPrefs
	{
	}
}
