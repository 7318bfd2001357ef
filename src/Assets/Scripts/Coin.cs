/// <summary>
/// A collectible that spins its model and, when an object tagged Player enters its trigger, sends
/// CollectCoin to the GameController-tagged object and destroys itself.
/// </summary>
[System.Serializable]
public class Coin : UnityEngine.MonoBehaviour {
    private UnityEngine.GameObject gameController;
    public UnityEngine.Transform modelTransform;
    public void Start() {
        gameController = UnityEngine.GameObject.FindGameObjectWithTag("GameController");
        modelTransform.rotation = UnityEngine.Quaternion.identity;
        StartCoroutine_Auto(UpdateLoop());
    }
    public System.Collections.IEnumerator UpdateLoop() {
        for (; ; ) {
            // Multiplying 360 degrees by the frame time gives one full turn per second at any
            // frame rate.
            modelTransform.Rotate(UnityEngine.Vector3.up * 360f * UnityEngine.Time.deltaTime);
            yield return null;
        }
    }
    public void OnTriggerEnter(UnityEngine.Collider other) {
        if (other.CompareTag("Player")) {
            gameController.SendMessage("CollectCoin");
            UnityEngine.Object.Destroy(gameObject);
        }
    }
}
