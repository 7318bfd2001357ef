/// <summary>
/// A one-per-level pickup whose collection is saved in PlayerPrefs. Start destroys it if this
/// level's flag is already 1. A Player entering its trigger sets that flag, increments a saved
/// running total, bursts particles, plays a sound through the GameController's source and requests
/// a win voice-over from the player.
/// </summary>
[System.Serializable]
public class GoldenCarrot : UnityEngine.MonoBehaviour {
    public UnityEngine.AudioClip sound;
    private int totalGoldenCarrots;
    private UnityEngine.GameObject gameController;
    public AbstractLeaderboard leaderboardManager;
    public void Start() {
        transform.eulerAngles = new UnityEngine.Vector3(-90f, 180f, 0f);
        if (UnityEngine.PlayerPrefs.GetInt(UnityEngine.Application.loadedLevelName + "GoldenCarrot") == 1) UnityEngine.Object.Destroy(gameObject);
        totalGoldenCarrots = UnityEngine.PlayerPrefs.GetInt("TotalGoldenCarrots");
        gameController = UnityEngine.GameObject.FindGameObjectWithTag("GameController");
        leaderboardManager = SwarmConnectLeaderboard.Instance;
    }
    public System.Collections.IEnumerator OnTriggerEnter(UnityEngine.Collider other) {
        if (other.CompareTag("Player")) {
            // Removing the collider and hiding the renderer at once stops a second trigger, while
            // the object stays alive 5.4 s for its particles.
            UnityEngine.Object.Destroy(collider);
            renderer.enabled = false;
            totalGoldenCarrots++;
            UnityEngine.PlayerPrefs.SetInt("TotalGoldenCarrots", totalGoldenCarrots);
            UnityEngine.PlayerPrefs.SetInt(UnityEngine.Application.loadedLevelName + "GoldenCarrot", 1);
            UnityEngine.Debug.Log("Carrots: " + totalGoldenCarrots);
            UnityEngine.ParticleSystem particleSystem = GetComponent<UnityEngine.ParticleSystem>();
            particleSystem.Emit(100);
            audio.Stop();
            // The sound plays on the controller's source because this object's own source is
            // stopped and later destroyed.
            gameController.audio.PlayOneShot(sound);
            other.SendMessage("VoiceOverHighPriority", VoiceSample.Win);
            yield return new UnityEngine.WaitForSeconds(5.4f);
            UnityEngine.Object.Destroy(gameObject);
        }
    }
    public void MuteSound(bool b) => audio.mute = b;
}
