// Stand-in for the Lumos analytics plug-in (an outside service, not rebuilt): each event is logged.
public static class Lumos {
    public static void Event(string name) => UnityEngine.Debug.Log("Lumos: " + name);
    public static void Event(string name, float value) => UnityEngine.Debug.Log("Lumos: " + name + " = " + value);
}
