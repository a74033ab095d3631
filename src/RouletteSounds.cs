using UnityEngine;

/// <summary>
/// Sounds of the ticket roulette: the spin sound loops while the wheel turns, the end sound plays
/// once when it stops.
/// </summary>
public class RouletteSounds : MonoBehaviour
{
    [Header("Audio")]
    public AudioSource audioSource;

    public void BeginOfTry(AudioClip clip)
    {
        audioSource.clip = clip;
        audioSource.loop = true;
        audioSource.Play();
    }

    public void EndOfTry(AudioClip clip)
    {
        audioSource.Stop();
        audioSource.PlayOneShot(clip);
    }
}
