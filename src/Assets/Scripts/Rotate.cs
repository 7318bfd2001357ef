/// <summary>
/// Spins the object every frame by speed degrees per second about each of its local axes.
/// </summary>
[System.Serializable]
public class Rotate : UnityEngine.MonoBehaviour {
    public UnityEngine.Vector3 speed;
    public void Update() => transform.Rotate(speed * UnityEngine.Time.deltaTime);
}
