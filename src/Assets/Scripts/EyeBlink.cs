/// <summary>
/// Animates a blink by stepping the material's texture offset through positions at 0 or 0.5 on each
/// axis, 0.05 s per step. It then holds the first position for a random 1 to 3 s.
/// </summary>
[System.Serializable]
public class EyeBlink : UnityEngine.MonoBehaviour {
    private UnityEngine.Material myMat;
    public void Start() {
        // renderer.material gives this object its own material instance, so changing the offset
        // affects only this object.
        myMat = renderer.material;
        StartCoroutine_Auto(Blink());
    }
    public System.Collections.IEnumerator Blink() {
        for (; ; ) {
            // The order is (0,0), (0.5,0), (0,0.5), (0.5,0.5) and back again, seven steps in all.
            // It ends at (0,0), which stays shown during the random pause.
            myMat.mainTextureOffset = new UnityEngine.Vector2(0f, 0f);
            yield return new UnityEngine.WaitForSeconds(0.05f);
            myMat.mainTextureOffset = new UnityEngine.Vector2(0.5f, 0f);
            yield return new UnityEngine.WaitForSeconds(0.05f);
            myMat.mainTextureOffset = new UnityEngine.Vector2(0f, 0.5f);
            yield return new UnityEngine.WaitForSeconds(0.05f);
            myMat.mainTextureOffset = new UnityEngine.Vector2(0.5f, 0.5f);
            yield return new UnityEngine.WaitForSeconds(0.05f);
            myMat.mainTextureOffset = new UnityEngine.Vector2(0f, 0.5f);
            yield return new UnityEngine.WaitForSeconds(0.05f);
            myMat.mainTextureOffset = new UnityEngine.Vector2(0.5f, 0f);
            yield return new UnityEngine.WaitForSeconds(0.05f);
            myMat.mainTextureOffset = new UnityEngine.Vector2(0f, 0f);
            yield return new UnityEngine.WaitForSeconds(UnityEngine.Random.Range(1f, 3f));
        }
    }
}
