using UnityEngine;

/// <summary>
/// Named sound effects on one object, played through its AudioSource.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SFXList : MonoBehaviour
{
    public AudioClip[] clips = new AudioClip[0];

    public SFXList()
    {
        this.Enabled = true;
    }

    /// <summary>
    /// While false, PlaySFX plays nothing.
    /// </summary>
    public bool Enabled { get; set; }

    public void PlaySFX(string name)
    {
        if (!this.Enabled)
        {
            return;
        }
        foreach (AudioClip clip in this.clips)
        {
            if (clip != null && clip.name == name)
            {
                this.audio.PlayOneShot(clip);
                return;
            }
        }
    }
}
