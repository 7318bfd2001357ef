/*
 * Plays a short beach intro while the camera drifts toward a fixed point, then leaves for the Menu
 * scene. Start launches CamPullOut and after six seconds sets showMenu. Update sees the flag,
 * stores 16 under the GoToMap PlayerPrefs key and loads Menu. A key press reveals a back button in
 * OnGUI that takes the same exit at once.
 */
using System.Collections.Generic;
[System.Serializable]
public class IntroBeach : UnityEngine.MonoBehaviour
{
    public UnityEngine.GUISkin guiSkin;
    public UnityEngine.Transform cam;
    public UnityEngine.AudioClip thunderSound;
    private bool showBack;
    private bool sceneFadeIn;
    private bool sceneFadeInWhite;
    private bool sceneFadeOut;
    private bool sceneFadeOutWhite;
    private float fadeStart;
    private float endStartTime;
    private bool showMenu;
    private int screenWidth;
    private int screenHeight;
    public virtual void Awake()
    {
        // Setting timeScale to 1 makes the six-second WaitForSeconds in Start last six real
        // seconds.
        UnityEngine.Time.timeScale = 1f;
        useGUILayout = false;
        // 2048-wide screens use a fixed 1024x768 layout that OnGUI scales by 2 on x.
        if (UnityEngine.Screen.width == 2048)
        {
            screenWidth = 1024;
            screenHeight = 768;
        }
        else
        {
            screenWidth = UnityEngine.Screen.width;
            screenHeight = UnityEngine.Screen.height;
        }
    }

    public virtual System.Collections.IEnumerator Start()
    {
        StartCoroutine_Auto(CamPullOut());
        yield return new UnityEngine.WaitForSeconds(6f);
        showMenu = true;
    }

    public virtual void Update()
    {
        if (UnityEngine.Input.anyKeyDown)
        {
            showBack = true;
        }

        // Runs on every frame once showMenu is set, writing the GoToMap value before LoadLevel is
        // requested.
        if (showMenu)
        {
            UnityEngine.PlayerPrefs.SetInt("GoToMap", 16);
            UnityEngine.Application.LoadLevel("Menu");
        }
    }

    public virtual System.Collections.IEnumerator CamPullOut()
    {
        while (true)
        {
            // Moves at most 0.15 units each frame, so the drift speed follows the frame rate, and
            // the camera stops exactly at the target.
            cam.position = UnityEngine.Vector3.MoveTowards(cam.position, new UnityEngine.Vector3(696.43f, 1.67f, -42.4f), 0.15f);
            yield return null;
        }
    }

    public virtual void OnGUI()
    {
        UnityEngine.GUI.skin = guiSkin;
        if (UnityEngine.Screen.width == 2048)
        {
            UnityEngine.Vector3 scaleVector = default(UnityEngine.Vector3);
            scaleVector.x = UnityEngine.Screen.width / screenWidth;
            scaleVector.y = UnityEngine.Screen.height / screenHeight;
            scaleVector.z = 1;
            UnityEngine.GUI.matrix = UnityEngine.Matrix4x4.TRS(new UnityEngine.Vector3(0, 0, 0), UnityEngine.Quaternion.identity, scaleVector);
        }

        // Fades from black over the first second after load: 0.6 s in, the overlay alpha is 0.4.
        if (UnityEngine.Time.timeSinceLevelLoad < 1)
        {
            float alpha = 1f - UnityEngine.Time.timeSinceLevelLoad;
            UnityEngine.Color tempBlackColor = UnityEngine.GUI.color;
            tempBlackColor.a = alpha;
            UnityEngine.GUI.color = tempBlackColor;
            UnityEngine.GUI.Box(new UnityEngine.Rect(-5, -5, screenWidth + 10, screenHeight + 10), "", "Black");
        }

        // Alpha goes back to 1 so the fade overlay's transparency does not carry into later GUI
        // draws.
        UnityEngine.Color tempColor = UnityEngine.GUI.color;
        tempColor.a = 1;
        UnityEngine.GUI.color = tempColor;
        if (sceneFadeOut)
        {
            UnityEngine.Color blackTempColor = UnityEngine.GUI.color;
            blackTempColor.a = UnityEngine.Time.time - fadeStart;
            UnityEngine.GUI.color = blackTempColor;
            UnityEngine.GUI.Box(new UnityEngine.Rect(0, 0, screenWidth, screenHeight), "", "Black");
            UnityEngine.Color tempColor2 = UnityEngine.GUI.color;
            tempColor2.a = 1;
            UnityEngine.GUI.color = tempColor2;
        }

        if (sceneFadeIn)
        {
            UnityEngine.Color tempColor3 = UnityEngine.GUI.color;
            tempColor3.a = 1 - (UnityEngine.Time.time - fadeStart);
            UnityEngine.GUI.color = tempColor3;
            UnityEngine.GUI.Box(new UnityEngine.Rect(-5, -5, screenWidth + 10, screenHeight + 10), "", "Black");
            UnityEngine.Color tempColor4 = UnityEngine.GUI.color;
            tempColor4.a = 1;
            UnityEngine.GUI.color = tempColor4;
        }

        // The rect scales with screen height, giving a 159 px square at x 826.6, y 570.6 at
        // 1024x768. A click writes the same GoToMap value as the timed exit.
        if (showBack && UnityEngine.GUI.Button(new UnityEngine.Rect(screenWidth - (screenHeight * 0.257f), screenHeight * 0.743f, screenHeight * 0.207f, screenHeight * 0.207f), "", "Back"))
        {
            showBack = false;
            UnityEngine.PlayerPrefs.SetInt("GoToMap", 16);
            UnityEngine.Application.LoadLevel("Menu");
        }
    }
}
