/*
 * Replays a recorded path as a ghost. Start loads lines of x|y|z with an optional animation name,
 * taken from textAsset or from a file in persistentDataPath named after the current level, and
 * destroys the object if neither yields text. FixedUpdate then steps through one sample per fixed
 * step, turning the third field into a Z rotation. Update interpolates the position between the
 * previous and next samples, and the final sample plays Win_Anim.
 */
using System.Collections.Generic;
[System.Serializable]
public class RecordedMovementPlayer : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject bunnyPrefab;
    public int characterID;
    public UnityEngine.TextAsset textAsset;
    public UnityEngine.Animation anim;
    private string text;
    private UnityEngine.Vector3[] positionList;
    private string[] animationList;
    private int index;
    private UnityEngine.Vector3 targetPos;
    private UnityEngine.Quaternion targetRot;
    private UnityEngine.Vector3 oldPos;
    private float lastFixedTime;
    public float zOffset;
    private UnityEngine.Transform myTransform;
    public RecordedMovementPlayer() => zOffset = 0.1f;
    public virtual void Awake() => myTransform = transform;
    public virtual System.Collections.IEnumerator Start()
    {
        // When the player's selected character matches this nonzero ID, the default model is
        // replaced by a bunnyPrefab instance parented here, and anim is taken from that instance's
        // first child.
        if (UnityEngine.PlayerPrefs.GetInt("CharacterSelected") == characterID && characterID != 0)
        {
            UnityEngine.Object.Destroy(anim.gameObject);
            UnityEngine.GameObject model = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(bunnyPrefab, myTransform.position, myTransform.rotation);
            model.transform.parent = myTransform;
            anim = model.transform.GetChild(0).animation;
        }

        bunnyPrefab = null;
        string[] split = null;
        if (textAsset == null)
        {
            string path = UnityEngine.Application.persistentDataPath + "/" + UnityEngine.Application.loadedLevelName + ".txt";
            if (System.IO.File.Exists(path))
            {
                UnityEngine.WWW www = new UnityEngine.WWW("file://" + path);
                yield return www;
                if (www.error != null)
                {
                    UnityEngine.Debug.LogError("Failed to load ghost: " + www.error, this);
                }
                else
                {
                    split = www.text.Split('\n');
                }

                www.Dispose();
                www = null;
            }
        }
        else
        {
            split = textAsset.text.Split('\n');
            textAsset = null;
        }

        if (split == null)
        {
            UnityEngine.Object.Destroy(gameObject);
            yield break;
        }

        // Line i fills slot i - 1, so the arrays are one shorter than the line count. Lines with
        // fewer than three fields are skipped and leave their slot at default values.
        positionList = new UnityEngine.Vector3[split.Length - 1];
        animationList = new string[split.Length - 1];
        for (int i = 0; i < split.Length; i++)
        {
            string[] data = split[i].Split('|');
            if (data.Length < 3) continue;

            positionList[i - 1].x = UnityScript.Lang.UnityBuiltins.parseFloat(data[0]);
            positionList[i - 1].y = UnityScript.Lang.UnityBuiltins.parseFloat(data[1]);
            positionList[i - 1].z = UnityScript.Lang.UnityBuiltins.parseFloat(data[2]);
            if (data.Length > 3)
            {
                animationList[i - 1] = data[3];
            }
        }

        targetPos = positionList[0];
        // The recorded z is used as the rotation angle about Z, while the position's z is replaced
        // by zOffset.
        targetPos.z = zOffset;
        targetRot.eulerAngles = new UnityEngine.Vector3(0, 0, positionList[0].z);
        myTransform.position = targetPos;
        myTransform.rotation = targetRot;
        oldPos = myTransform.position;
        anim.Play("StartPoseTransition_Anim", UnityEngine.PlayMode.StopAll);
    }

    /// <summary>
    /// t is the fraction of a 0.02 s fixed step that has elapsed since the last sample: 0.01 s
    /// after it gives 0.5, halfway. Lerp clamps values beyond 1.
    /// </summary>
    public virtual void Update() => myTransform.position = UnityEngine.Vector3.Lerp(oldPos, targetPos, (UnityEngine.Time.time - lastFixedTime) / 0.02f);
    public virtual void FixedUpdate()
    {
        // Playback only advances at normal time scale, so pausing or slowing time freezes the
        // ghost on its current sample.
        if (UnityEngine.Time.timeScale != 1) return;
        if (positionList == null) return;
        if (index >= positionList.Length - 1) return;
        myTransform.position = targetPos;
        myTransform.rotation = targetRot;
        oldPos = myTransform.position;
        lastFixedTime = UnityEngine.Time.time;
        index++;
        targetPos = positionList[index];
        targetPos.z = zOffset;
        targetRot.eulerAngles = new UnityEngine.Vector3(0, 0, positionList[index].z);
        // The Animation check uses Unity's object truth test, which fails once the component is
        // destroyed or unset.
        if (!string.IsNullOrEmpty(animationList[index]) && animationList[index].Length > 0 && anim)
        {
            anim.Play(animationList[index]);
        }

        if (index >= positionList.Length - 1 && anim)
        {
            anim.Play("Win_Anim");
        }
    }
}
