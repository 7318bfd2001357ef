// The game's leaderboard and achievement service, as Menu, GameController, PlayerController and GoldenCarrot
// call it; SwarmConnectLeaderboard.Instance is the one the game uses.
public abstract class AbstractLeaderboard {
    /// <summary>
    /// Abstract only: what counts as initialized or logged in, and what a call does before that, is
    /// up to each subclass.
    /// </summary>
    public abstract bool isInitialized();
    public abstract void init(int appId, string appKey);
    public abstract bool isLoggedIn();
    public abstract void sendScore(float score, string leaderboardId);
    public abstract void unlockAchievement(string achievementId);
    public abstract void showLeaderboards();
    public abstract void showAchievements();
}
