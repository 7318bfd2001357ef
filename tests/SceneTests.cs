/*
 * Checks the story scenes: the storm and beach intros and the two end scenes. Each is timed with
 * Host.Run and read through drawn style names, camera position and the loaded level name. Load
 * builds a scene inside World.Load with a main camera at (700, 10, -30), the scene script with an
 * AudioSource, and its guiSkin and cam fields set by reflection, then runs the props callback.
 * BackThenMessageOrMenu presses Space and clicks the back button. When a message style is given,
 * it also checks that the message is drawn and clicks it away.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneTests
{
    /// <summary>
    /// Set inside Load's callback; the tests read it to follow camera moves.
    /// </summary>
    Transform cam;

    public SceneTests() => World.Reset();

    T Load<T>(string level, System.Action<T> props = null) where T : MonoBehaviour
    {
        T script = null;
        World.Load(level, () => {
            cam = World.Add<Camera>("Main Camera").transform;
            cam.gameObject.tag = "MainCamera";
            cam.position = new Vector3(700, 10, -30);
            script = World.Add<T>("Scene");
            script.gameObject.AddComponent<AudioSource>();
            // T must have public fields named guiSkin and cam; otherwise GetField returns null and
            // the SetValue call throws.
            typeof(T).GetField("guiSkin").SetValue(script, new GUISkin());
            typeof(T).GetField("cam").SetValue(script, cam);
            // props run last, so they can add the objects the script works on, such as the cruiser
            // or the helicopter.
            props?.Invoke(script);
        });
        return script;
    }

    static void BackThenMessageOrMenu(string back, string message)
    {
        Host.Press(KeyCode.Space);
        Host.Frame(2);
        Assert.True(Host.Click(back));
        Host.Frame(2);
        if (message != null) {
            Assert.NotNull(Host.Find(message));
            // The message is dismissed by a click at (512, 384).
            Host.Click(512, 384);
            Host.Frame();
        }
    }

    [Fact]
    public void StormIntroFlashesWithThunderFadesToBlackThenWashesUp()
    {
        AudioClip thunder = World.Clip("thunder");
        IntroNext intro = Load<IntroNext>("IntroScene_Storm", s => s.thunderSound = thunder);
        Host.Frame();
        Assert.NotNull(Host.Find("Black"));
        // Timeline: black at first, nothing drawn at 1.95 s, white by 2.05 s. At 4.55 s thunder
        // has played three times with no black; black is back by 5.05 s, and by 6.05 s the washup
        // scene has loaded.
        Host.Run(1.95f);
        Assert.Null(Host.Find("White") ?? Host.Find("Black"));
        Host.Run(0.1f);
        Assert.NotNull(Host.Find("White"));
        Host.Run(2.5f);
        Assert.Equal(3, Host.Played(intro.audio).Count(c => c == thunder));
        Assert.Null(Host.Find("Black"));
        Host.Run(0.5f);
        Assert.NotNull(Host.Find("Black"));
        Host.Run(1);
        Assert.Equal("IntroScene_Washup", Application.loadedLevelName);

        Load<IntroNext>("IntroScene_Storm");
        BackThenMessageOrMenu("Back", null);
        Assert.Equal("Menu", Application.loadedLevelName);
        // Backing out of the storm intro saves GoToMap as 15; the beach intro saves 16.
        Assert.Equal(15, PlayerPrefs.GetInt("GoToMap"));
        World.NoErrors();
    }

    [Fact]
    public void BeachIntroPullsTheCameraOutThenGoesToTheMap()
    {
        Load<IntroBeach>("IntroScene_Washup");
        Host.Run(1);
        // One second in, the camera is expected to be 7.5 units from its start.
        Assert.Equal(7.5f, Vector3.Distance(cam.position, new Vector3(700, 10, -30)), 1);
        Host.Run(5.1f);
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.Equal(16, PlayerPrefs.GetInt("GoToMap"));

        Load<IntroBeach>("IntroScene_Washup");
        BackThenMessageOrMenu("Back", null);
        Assert.Equal("Menu", Application.loadedLevelName);
        World.NoErrors();
    }

    [Fact]
    public void EndSceneSailsTheCruiserOffFadesAndATapPlaysTheStormIntro()
    {
        EndCruiser cruiser = null;
        EndSceneController end = Load<EndSceneController>("EndScene", s => {
            s.backgroundObjects = new GameObject("Background");
            s.confetti = new GameObject("Confetti");
            cruiser = World.Add<EndCruiser>("EndCruiser");
            cruiser.transform.rotation = Quaternion.Euler(0, 0, 90); // its down is the sea ahead
        });
        Host.Run(2.9f);
        // Timeline: still at x 0 after 2.9 s and past x 5 by 6.9 s, with black drawn at 25.9 s. By
        // 26.1 s the background and confetti are destroyed and the camera sits at (694.1, 4.2,
        // -26.16), where it stays while the vignette and back button appear.
        Assert.Equal(0, cruiser.transform.position.x, 3);
        Host.Run(4);
        Assert.True(cruiser.transform.position.x > 5);
        Host.Run(19);
        Assert.NotNull(Host.Find("Black"));
        Host.Run(0.2f);
        // The || works through UnityEngine.Object's bool conversion, so both objects must be
        // destroyed for this to pass.
        Assert.False(end.backgroundObjects || end.confetti);
        Assert.Equal(new Vector3(694.1f, 4.2f, -26.16f), cam.position);
        Host.Run(3);
        Assert.NotNull(Host.Find("Vignette"));
        Assert.NotNull(Host.Find("Back"));
        Assert.Equal(new Vector3(694.1f, 4.2f, -26.16f), cam.position);
        BackThenMessageOrMenu("Back", "MessageSnake");
        Assert.Equal("IntroScene_Storm", Application.loadedLevelName);
        World.NoErrors();
    }

    [Fact]
    public void VolcanoEndSceneFloatsTheHelicopterAwayAndATapGoesToTheMenu()
    {
        Plane helicopter = null;
        Load<EndSceneVolcano>("EndSceneVolcano", s => {
            helicopter = World.Add<Plane>("Helicopter_001");
            helicopter.transform.rotation = Quaternion.Euler(0, 0, -90); // it flies off to the side
        });
        float low = 0, high = 0;
        // The frame step sits in the loop's iterator, so 150 frames are sampled; starting low and
        // high at 0 includes the start height.
        for (int i = 0; i < 150; i++, Host.Frame()) {
            low = System.Math.Min(low, helicopter.transform.position.y);
            high = System.Math.Max(high, helicopter.transform.position.y);
        }
        Assert.True(high - low > 4.9f, "it floats up and down");
        // The bobbing spans more than 4.9 in y while x stays at 0; 2.6 s later x is expected to be
        // past 10.
        Assert.Equal(0, helicopter.transform.position.x, 3);
        Host.Run(0.6f);
        Assert.NotNull(Host.Find("Vignette"));
        // The rect's y is read once, then expected to be larger a second later.
        float endY = Host.Find("TheEnd").rect.y;
        Host.Run(1);
        Assert.True(Host.Find("TheEnd").rect.y > endY, "The End slides in");
        Host.Run(1);
        Assert.True(helicopter.transform.position.x > 10);
        // Dismissing MessageMolten is expected to lead to the Menu level.
        BackThenMessageOrMenu("Back", "MessageMolten");
        Assert.Equal("Menu", Application.loadedLevelName);
        World.NoErrors();
    }
}
