/*
 * Plays one-off sounds at a world position. PlaySound creates a child GameObject with its own
 * AudioSource, starts the clip, and schedules that object's destruction once the clip has played.
 */
using UnityEngine;

public class Audio : MonoBehaviour
{

    public static Audio instance;
    void Awake()
    {
        instance = this;
    }

    public void PlaySound(AudioClip clip, float volume, Vector3 position)
    {
        GameObject sound = new GameObject("SOUND_" + clip.name);
        sound.transform.position = position;
        sound.transform.SetParent(transform);

        AudioSource s = sound.AddComponent<AudioSource>();
        Destroy(s.gameObject, clip.length + 1);

        s.clip = clip;
        s.volume = volume;
        s.Play();

        if (!s.loop)
        {
            Destroy(sound, s.clip.length);
        }
    }
}
