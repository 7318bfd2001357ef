// Stand-in for the Swarm Connect leaderboard plug-in (a sign-in service, not rebuilt): init marks it
// initialized, no player is ever logged in, and each score, achievement and view it is asked for is logged.
public class SwarmConnectLeaderboard : AbstractLeaderboard {
    public static SwarmConnectLeaderboard Instance { get; } = new SwarmConnectLeaderboard();
    private bool initialized;

    public override bool isInitialized() => initialized;
    public override void init(int appId, string appKey) => initialized = true;
    public override bool isLoggedIn() => false;
    public override void sendScore(float score, string leaderboardId) => UnityEngine.Debug.Log("Swarm: score " + score + " to " + leaderboardId);
    public override void unlockAchievement(string achievementId) => UnityEngine.Debug.Log("Swarm: achievement " + achievementId);
    public override void showLeaderboards() => UnityEngine.Debug.Log("Swarm: show leaderboards");
    public override void showAchievements() => UnityEngine.Debug.Log("Swarm: show achievements");
}
