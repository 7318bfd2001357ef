/*
 * Runs a shorter end cutscene. Start tells Helicopter_001 to Float and pulls the camera back, then
 * over 4.5 seconds turns on a vignette, drops a banner from above the screen and sends FlyAway.
 * Start only sets flags and timestamps that OnGUI reads on every call to draw overlays. The back
 * button opens a full-screen message, and a click on it loads Menu.
 */
using System.Collections.Generic;
[System.Serializable]
public class EndSceneVolcano : UnityEngine.MonoBehaviour
{
    public UnityEngine.GUISkin guiSkin;
    public UnityEngine.Transform cam;
    private bool showVignette;
    private bool showEnd;
    private bool showQuestion;
    private bool showMessage;
    private bool showBack;
    private bool sceneFadeIn;
    private bool sceneFadeOut;
    private float vignetteAlpha;
    private float endY;
    private float endStartTime;
    private float fadeStart;
    private int screenWidth;
    private int screenHeight;

    public EndSceneVolcano() => endY = -114;
    public virtual void Awake()
    {
        UnityEngine.Time.timeScale = 1f;
        useGUILayout = false;
        // A 2048-wide screen gets a fixed 1024x768 layout that OnGUI scales up, while other sizes
        // draw at native resolution.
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

    /// <summary>
    /// Timeline: at 0 s Float is sent and the camera pull-out starts, at 3 s the vignette appears,
    /// at 3.5 s the banner starts dropping, and at 4.5 s FlyAway is sent and the back button shows
    /// unless the message is already showing.
    /// </summary>
    public virtual System.Collections.IEnumerator Start()
    {
        StartCoroutine("CamPullOut");
        UnityEngine.GameObject.Find("Helicopter_001").SendMessage("Float");
        yield return new UnityEngine.WaitForSeconds(3f);
        showVignette = true;
        yield return new UnityEngine.WaitForSeconds(0.5f);
        showEnd = true;
        endStartTime = UnityEngine.Time.time;
        yield return new UnityEngine.WaitForSeconds(1f);
        UnityEngine.GameObject.Find("Helicopter_001").SendMessage("FlyAway");
        if (!showMessage)
        {
            showBack = true;
        }
    }

    public virtual void Update()
    {
        if (UnityEngine.Input.anyKeyDown && !showMessage)
        {
            showBack = true;
        }
    }

    public virtual System.Collections.IEnumerator CamPullOut()
    {
        while (true)
        {
            // A fixed step of 0.15 units per frame ties the pull-out speed to frame rate: at 60
            // frames per second the camera moves 9 units per second.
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
            // These are integer divisions: 2048 / 1024 gives an x scale of 2, and a
            // 1536-pixel-high screen gives 1536 / 768 = 2 on y.
            scaleVector.x = UnityEngine.Screen.width / screenWidth;
            scaleVector.y = UnityEngine.Screen.height / screenHeight;
            scaleVector.z = 1;
            UnityEngine.GUI.matrix = UnityEngine.Matrix4x4.TRS(new UnityEngine.Vector3(0, 0, 0), UnityEngine.Quaternion.identity, scaleVector);
        }

        if (UnityEngine.Time.timeSinceLevelLoad < 1)
        {
            float blackAlpha = 1f - UnityEngine.Time.timeSinceLevelLoad;
            UnityEngine.Color tempBlackColor = UnityEngine.GUI.color;
            tempBlackColor.a = blackAlpha;
            UnityEngine.GUI.color = tempBlackColor;
            UnityEngine.GUI.Box(new UnityEngine.Rect(-5, -5, screenWidth + 10, screenHeight + 10), "", "Black");
        }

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

        if (showVignette)
        {
            UnityEngine.Color tempColor5 = UnityEngine.GUI.color;
            tempColor5.a = vignetteAlpha;
            UnityEngine.GUI.color = tempColor5;
            // The vignette's alpha rises by half of deltaTime on each OnGUI call and is not capped
            // here.
            vignetteAlpha += UnityEngine.Time.deltaTime / 2;
            UnityEngine.GUI.Box(new UnityEngine.Rect(-5, -5, screenWidth + 10, screenHeight + 10), "", "Vignette");
            UnityEngine.Color tempColorEnd = UnityEngine.GUI.color;
            tempColorEnd.a = 1;
            UnityEngine.GUI.color = tempColorEnd;
        }

        if (showEnd)
        {
            // The banner is 473 by 114 and centred horizontally, so at a width of 1024 integer
            // division gives x = 275. It starts fully above the screen at y = -114.
            UnityEngine.GUI.Box(new UnityEngine.Rect((screenWidth - 473) / 2, endY, 473, 114), "", "TheEnd");
            // Lerp clamps its t, so endY moves from -114 to (768 - 114) / 2 = 327 over the first
            // second after endStartTime and then stays there. The box above is drawn with the
            // value from the previous call.
            endY = UnityEngine.Mathf.Lerp(-114, (screenHeight - 114) / 2, UnityEngine.Time.time - endStartTime);
        }

        // Pressing the back button replaces it with the message, and Update cannot bring the
        // button back while showMessage is true.
        if (showBack && UnityEngine.GUI.Button(new UnityEngine.Rect(screenWidth - (screenHeight * 0.257f), screenHeight * 0.743f, screenHeight * 0.207f, screenHeight * 0.207f), "", "Back"))
        {
            showMessage = true;
            showBack = false;
        }

        if (showMessage)
        {
            UnityEngine.GUI.Box(new UnityEngine.Rect((screenWidth / 2) - (screenHeight * 0.6425f), 0, screenHeight * 1.2851f, screenHeight), "", "MessageMolten");
            // The whole screen is an invisible button, so any click on the message loads Menu.
            if (UnityEngine.GUI.Button(new UnityEngine.Rect(0, 0, screenWidth, screenHeight), "", UnityEngine.GUIStyle.none))
            {
                UnityEngine.Application.LoadLevel("Menu");
            }
        }
    }
}
