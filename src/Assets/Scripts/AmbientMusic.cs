/// <summary>
/// Drives one AudioSource through a level's sound phases: an ambient loop plus randomly timed
/// ambient one-shots from Awake, then a music loop, then one of three end-of-race clips. Every
/// method shares the component's audio source, so each phase stops or overrides whatever the
/// previous one left playing.
/// </summary>
[System.Serializable]
public class AmbientMusic : UnityEngine.MonoBehaviour {
    public UnityEngine.AudioClip[] randomAmbientSounds;
    public UnityEngine.AudioClip ambientLoop;
    public UnityEngine.AudioClip musicLoop;
    public UnityEngine.AudioClip loseMusic;
    public UnityEngine.AudioClip neutralMusic;
    public UnityEngine.AudioClip winMusic;
    public UnityEngine.AudioClip rumbleSound;
    public void Awake() {
        // The random one-shots run as a coroutine, and StartMusicLoop ends it with
        // StopAllCoroutines.
        if (randomAmbientSounds.Length > 0) StartCoroutine("RandomAmbientSounds");
        if (ambientLoop) {
            audio.clip = ambientLoop;
            audio.loop = true;
            audio.Play();
        }
    }
    public void StartMusicLoop() {
        StopAllCoroutines();
        audio.Stop();
        if (musicLoop) {
            // The pitch is reset here because RandomAmbientSounds leaves the source at a random
            // pitch between 0.9 and 1.1.
            audio.pitch = 1f;
            audio.clip = musicLoop;
            audio.loop = true;
            audio.Play();
        }
    }
    public void ShakeSound() {
        if (rumbleSound) {
            // The pitch is reset for the same reason as in StartMusicLoop, since the ambient
            // coroutine may still be running.
            audio.pitch = 1f;
            audio.PlayOneShot(rumbleSound);
        }
    }
    public System.Collections.IEnumerator RandomAmbientSounds() {
        for (; ; ) {
            audio.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
            audio.PlayOneShot(randomAmbientSounds[UnityEngine.Random.Range(0, randomAmbientSounds.Length)]);
            yield return new UnityEngine.WaitForSeconds(UnityEngine.Random.Range(0.7f, 2f));
        }
    }
    public void RaceEndGood() {
        audio.Stop();
        audio.loop = false;
        audio.PlayOneShot(winMusic);
    }
    public void RaceEndMedium() {
        audio.Stop();
        audio.loop = false;
        audio.PlayOneShot(neutralMusic);
    }
    public void RaceEndBad() {
        audio.Stop();
        audio.loop = false;
        audio.PlayOneShot(loseMusic);
    }
    public void MuteMusic(bool b) => audio.mute = b;
}
