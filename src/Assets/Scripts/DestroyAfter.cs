/// <summary>
/// Destroys its GameObject life seconds after Start, one second by default.
/// </summary>
[System.Serializable]
public class DestroyAfter : UnityEngine.MonoBehaviour {
    public float life;
    public DestroyAfter() => life = 1;
    public void Start() => UnityEngine.Object.Destroy(gameObject, life);
}
