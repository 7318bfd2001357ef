using System.Collections.Generic;
using Boo.Lang.Runtime;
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
    public virtual void Awake() => myTransform = ((UnityEngine.Component)this).transform;
    public virtual System.Collections.IEnumerator Start()
    {
        if (UnityEngine.PlayerPrefs.GetInt("CharacterSelected") == characterID && characterID != 0)
        {
            UnityEngine.Object.Destroy(((UnityEngine.Component)anim).gameObject);
            UnityEngine.GameObject temp = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(bunnyPrefab, myTransform.position, myTransform.rotation);
            temp.transform.parent = myTransform;
            anim = ((UnityEngine.Component)temp.transform.GetChild(0)).animation;
        }

        bunnyPrefab = null;
        string[] split = null;
        if (textAsset == null)
        {
            string path = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(UnityEngine.Application.persistentDataPath, "/"), UnityEngine.Application.loadedLevelName), ".txt");
            if (System.IO.File.Exists(path))
            {
                UnityEngine.WWW www = new UnityEngine.WWW(RuntimeServices.op_Addition("file://", path));
                yield return www;
                if (www.error != null)
                {
                    UnityEngine.Debug.LogError(RuntimeServices.op_Addition("Failed to load ghost: ", www.error), this);
                }
                else
                {
                    split = www.text.Split(new char[] { (char)10 });
                }

                www.Dispose();
                www = null;
            }
        }
        else
        {
            split = textAsset.text.Split(new char[] { (char)10 });
            textAsset = null;
        }

        if ((RuntimeServices.op_Equality(split, null)))
        {
            UnityEngine.Object.Destroy(((UnityEngine.Component)this).gameObject);
            yield break;
        }

        positionList = new UnityEngine.Vector3[split.Length - 1];
        animationList = new string[split.Length - 1];
        for (int i = 0; i < split.Length; i++)
        {
            string[] data = split[i].Split(new char[] { (char)124 });
            if (((System.Array)data).Length < 3) continue;

            positionList[i - 1].x = UnityScript.Lang.UnityBuiltins.parseFloat(data[0]);
            positionList[i - 1].y = UnityScript.Lang.UnityBuiltins.parseFloat(data[1]);
            positionList[i - 1].z = UnityScript.Lang.UnityBuiltins.parseFloat(data[2]);
            if (((System.Array)data).Length > 3)
            {
                animationList[i - 1] = data[3];
            }
        }

        targetPos = positionList[0];
        targetPos.z = zOffset;
        targetRot.eulerAngles = new UnityEngine.Vector3(((float)(0)), ((float)(0)), positionList[0].z);
        myTransform.position = targetPos;
        myTransform.rotation = targetRot;
        oldPos = myTransform.position;
        anim.Play("StartPoseTransition_Anim", UnityEngine.PlayMode.StopAll);
    }

    public virtual void Update() => myTransform.position = UnityEngine.Vector3.Lerp(oldPos, targetPos, (UnityEngine.Time.time - lastFixedTime) / 0.02f);
    public virtual void FixedUpdate()
    {
        if (UnityEngine.Time.timeScale != 1) return;
        if (positionList == null) return;
        if (index >= ((System.Array)positionList).Length - 1) return;
        myTransform.position = targetPos;
        myTransform.rotation = targetRot;
        oldPos = myTransform.position;
        lastFixedTime = UnityEngine.Time.time;
        index++;
        targetPos = positionList[index];
        targetPos.z = zOffset;
        targetRot.eulerAngles = new UnityEngine.Vector3(((float)(0)), ((float)(0)), positionList[index].z);
        if ((!string.IsNullOrEmpty(animationList[index]) && ((bool)(animationList[index].Length > 0)) && ((bool)(UnityEngine.Object)anim)))
        {
            anim.Play(animationList[index]);
        }

        if (index >= ((System.Array)positionList).Length - 1 && ((bool)(UnityEngine.Object)anim))
        {
            anim.Play("Win_Anim");
        }
    }

    public virtual void Main() { }
}
