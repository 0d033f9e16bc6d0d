// Stands in for the Google Play Games plugin's multiplayer types; the game only names them in parameters.
namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation
    {
    }

    public class TurnBasedMatch
    {
    }
}
