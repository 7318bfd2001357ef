/// <summary>
/// A hazard trigger. When a Player touches it, unless its PlayerController reports the player dead,
/// it sends FallOut to the player and the main camera and plays a sound via the GameController.
/// After 2 s it sets QuickRestart in PlayerPrefs and reloads the current level.
/// </summary>
[System.Serializable]
public class Spikes : UnityEngine.MonoBehaviour {
    public UnityEngine.AudioClip sound;
    private UnityEngine.GameObject gc;
    public void Start() => gc = UnityEngine.GameObject.FindGameObjectWithTag("GameController");
    public System.Collections.IEnumerator OnTriggerEnter(UnityEngine.Collider other) {
        if (other.CompareTag("Player")) {
            PlayerController pc = other.GetComponent<PlayerController>();
            if (pc && pc.GetIsDead()) yield break;
            other.SendMessage("FallOut");
            UnityEngine.Camera.main.SendMessage("FallOut");
            gc.audio.PlayOneShot(sound);
            yield return new UnityEngine.WaitForSeconds(2f);
            UnityEngine.PlayerPrefs.SetInt("QuickRestart", 1);
            UnityEngine.Application.LoadLevel(UnityEngine.Application.loadedLevel);
        }
    }
}
