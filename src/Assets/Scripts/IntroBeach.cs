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
    public IntroBeach() { }
    public virtual void Awake()
    {
        UnityEngine.Time.timeScale = 1f;
        useGUILayout = false;
        if ((UnityEngine.Screen.width == 2048))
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
        if ((UnityEngine.Input.anyKeyDown))
        {
            showBack = true;
        }

        if ((((bool)(showMenu))))
        {
            UnityEngine.PlayerPrefs.SetInt("GoToMap", 16);
            UnityEngine.Application.LoadLevel("Menu");
        }
    }

    public virtual System.Collections.IEnumerator CamPullOut()
    {
        while ((true))
        {
            cam.position = UnityEngine.Vector3.MoveTowards(cam.position, new UnityEngine.Vector3(696.43f, 1.67f, -42.4f), 0.15f);
            yield return null;
        }
    }

    public virtual void OnGUI()
    {
        UnityEngine.GUI.skin = guiSkin;
        if ((UnityEngine.Screen.width == 2048))
        {
            UnityEngine.Vector3 scaleVector = default(UnityEngine.Vector3);
            int screenWidth = 1024;
            int screenHeight = 768;
            scaleVector.x = UnityEngine.Screen.width / screenWidth;
            scaleVector.y = UnityEngine.Screen.height / screenHeight;
            scaleVector.z = 1;
            UnityEngine.GUI.matrix = UnityEngine.Matrix4x4.TRS(new UnityEngine.Vector3(((float)(0)), ((float)(0)), ((float)(0))), UnityEngine.Quaternion.identity, scaleVector);
        }

        if ((UnityEngine.Time.timeSinceLevelLoad < 1))
        {
            float alpha = 1f - UnityEngine.Time.timeSinceLevelLoad;
            UnityEngine.Color tempBlackColor = UnityEngine.GUI.color;
            tempBlackColor.a = alpha;
            UnityEngine.GUI.color = tempBlackColor;
            UnityEngine.GUI.Box(new UnityEngine.Rect(((float)(-5)), ((float)(-5)), ((float)(screenWidth + 10)), ((float)(screenHeight + 10))), "", (UnityEngine.GUIStyle)"Black");
        }

        int tempInt = ((int)(1));
        UnityEngine.Color tempColor = UnityEngine.GUI.color;
        tempColor.a = ((float)(tempInt));
        UnityEngine.GUI.color = tempColor;
        if ((((bool)(sceneFadeOut))))
        {
            float tempLerp = UnityEngine.Time.time - fadeStart;
            UnityEngine.Color blackTempColor = UnityEngine.GUI.color;
            blackTempColor.a = ((float)(tempLerp));
            UnityEngine.GUI.color = blackTempColor;
            UnityEngine.GUI.Box(new UnityEngine.Rect(((float)(0)), ((float)(0)), ((float)(screenWidth)), ((float)(screenHeight))), "", (UnityEngine.GUIStyle)"Black");
            int tempInt2 = ((int)(1));
            UnityEngine.Color tempColor2 = UnityEngine.GUI.color;
            tempColor2.a = ((float)(tempInt2));
            UnityEngine.GUI.color = tempColor2;
        }

        if ((((bool)(sceneFadeIn))))
        {
            float tempLerp2 = 1 - (UnityEngine.Time.time - fadeStart);
            UnityEngine.Color tempColor3 = UnityEngine.GUI.color;
            tempColor3.a = ((float)(tempLerp2));
            UnityEngine.GUI.color = tempColor3;
            UnityEngine.GUI.Box(new UnityEngine.Rect(((float)(-5)), ((float)(-5)), ((float)(screenWidth + 10)), ((float)(screenHeight + 10))), "", (UnityEngine.GUIStyle)"Black");
            int tempInt3 = ((int)(1));
            UnityEngine.Color tempColor4 = UnityEngine.GUI.color;
            tempColor4.a = ((float)(tempInt3));
            UnityEngine.GUI.color = tempColor4;
        }

        if ((((bool)(showBack))) && UnityEngine.GUI.Button(new UnityEngine.Rect(screenWidth - (screenHeight * 0.257f), screenHeight * 0.743f, screenHeight * 0.207f, screenHeight * 0.207f), "", (UnityEngine.GUIStyle)"Back"))
        {
            showBack = false;
            UnityEngine.PlayerPrefs.SetInt("GoToMap", 16);
            UnityEngine.Application.LoadLevel("Menu");
        }
    }

    public virtual void Main() { }
}
