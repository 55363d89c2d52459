/*
 * Registers its audio with SfxManager on Start and mutes by setting the volume to zero, keeping
 * the old value to restore.
 */
using UnityEngine;

public class Sfx : BaseClass
{
    private float volume;

    void Start()
    {
        SfxManager.instance.Register(this);
    }

    public void Mute()
    {
        // This guard stops a second Mute from saving 0 as the volume.
        if (this.audio.volume != 0)
        {
            volume = this.audio.volume;
            this.audio.volume = 0;
        }
    }

    public void UnMute()
    {
        if (this.audio.volume == 0)
        {
            this.audio.volume = volume;
        }
    }
}
