/*
 * Makes a character dance on its own. After a random 1 to 1.5 second delay it plays a random voice
 * clip, then loops forever: it waits for the current animation to stop, pauses 0.5 to 2 seconds,
 * and queues a random animation from anims with another random voice clip.
 */
using System.Collections.Generic;
[System.Serializable]
public class CharacterDance : UnityEngine.MonoBehaviour
{
    public string[] anims;
    public UnityEngine.AudioClip[] voice;
    public virtual System.Collections.IEnumerator Start()
    {
        yield return new UnityEngine.WaitForSeconds(UnityEngine.Random.Range(1f, 1.5f));
        StartCoroutine_Auto(EndDance());
    }

    public virtual System.Collections.IEnumerator EndDance()
    {
        audio.PlayOneShot(voice[UnityEngine.Random.Range(0, voice.Length)]);
        while (true)
        {
            while (animation.isPlaying)
            {
                yield return null;
            }

            yield return new UnityEngine.WaitForSeconds(UnityEngine.Random.Range(0.5f, 2f));
            animation.PlayQueued(anims[UnityEngine.Random.Range(0, anims.Length)]);
            audio.PlayOneShot(voice[UnityEngine.Random.Range(0, voice.Length)]);
        }
    }
}
