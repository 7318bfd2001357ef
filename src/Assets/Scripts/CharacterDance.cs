using System.Collections.Generic;
[System.Serializable]
public class CharacterDance : UnityEngine.MonoBehaviour
{
    public string[] anims;
    public UnityEngine.AudioClip[] voice;
    public CharacterDance() { }
    public virtual System.Collections.IEnumerator Start()
    {
        yield return new UnityEngine.WaitForSeconds(((float)(UnityEngine.Random.Range(((float)(1)), 1.5f))));
        StartCoroutine_Auto(EndDance());
    }

    public virtual System.Collections.IEnumerator EndDance()
    {
        ((UnityEngine.Component)this).audio.PlayOneShot(voice[UnityEngine.Random.Range(0, ((System.Array)voice).Length)]);
        while ((true))
        {
            while ((((UnityEngine.Component)this).animation.isPlaying))
            {
                yield return null;
            }

            yield return new UnityEngine.WaitForSeconds(((float)(UnityEngine.Random.Range(0.5f, 2f))));
            ((UnityEngine.Component)this).animation.PlayQueued(anims[UnityEngine.Random.Range(0, ((System.Array)anims).Length)]);
            ((UnityEngine.Component)this).audio.PlayOneShot(voice[UnityEngine.Random.Range(0, ((System.Array)voice).Length)]);
        }
    }

    public virtual void Main() { }
}
