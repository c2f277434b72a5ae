// Stand-in for Unity's UnityEngine.SocialPlatforms.GameCenter: only the namespace is named by the game.
namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform
	{
	}
}
