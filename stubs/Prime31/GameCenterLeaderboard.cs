// Stand-in for the leaderboard service's type, which MenuMain only names in a field.
namespace Prime31
{
	public class GameCenterLeaderboard { }
}
