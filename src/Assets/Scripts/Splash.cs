/// <summary>
/// A splash screen that draws the background texture over the whole screen. It loads level 1 after
/// 3 s or on any key press, whichever comes first.
/// </summary>
[System.Serializable]
[UnityEngine.ExecuteInEditMode]
public class Splash : UnityEngine.MonoBehaviour {
    public UnityEngine.Texture2D background;
    public System.Collections.IEnumerator Start() {
        yield return new UnityEngine.WaitForSeconds(3f);
        UnityEngine.Application.LoadLevel(1);
    }
    public void OnGUI() => UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(0f, 0f, UnityEngine.Screen.width, UnityEngine.Screen.height), background, UnityEngine.ScaleMode.ScaleAndCrop, false, 1.333f);
    public void Update() {
        if (UnityEngine.Input.anyKeyDown) UnityEngine.Application.LoadLevel(1);
    }
}
