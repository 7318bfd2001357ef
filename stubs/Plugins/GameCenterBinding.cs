// Stand-in for the Game Center plug-in (Apple's sign-in service, not rebuilt): nobody signs in here, so no
// callback ever comes; each request is logged.
public static class GameCenterBinding {
    public static void authenticateLocalPlayer() => UnityEngine.Debug.Log("GameCenter: authenticate local player");
    public static void getAchievements() => UnityEngine.Debug.Log("GameCenter: get achievements");
    public static void loadLeaderboardTitles() => UnityEngine.Debug.Log("GameCenter: load leaderboard titles");
}

public class GameCenterAchievement {
    public string identifier;
    public bool completed;
    public float percentComplete;
}

public class GameCenterPlayer { }

public class GameCenterLeaderboard { }

public class GameCenterScore { }

public class GameCenterAchievementMetadata { }

public class GameCenterChallenge { }
