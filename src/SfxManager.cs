/*
 * Holds the global sound effects mute flag, loaded lazily from PlayerPrefs, and applies each
 * change to every registered Sfx.
 */
using System.Collections.Generic;

using UnityEngine;

public class SfxManager : MonoBehaviour
{
    public static SfxManager instance = null;

    public List<Sfx> list = new List<Sfx>();

    /// <summary>
    /// Null until first read, so PlayerPrefs is read only once.
    /// </summary>
    static bool? _muted;
    public static bool muted
    {
        get
        {
            if (_muted == null)
            {
                _muted = PlayerPrefs.GetInt("sfx_muted", 0) == 1;
            }
            return _muted.Value;
        }
        set
        {
            PlayerPrefs.SetInt("sfx_muted", value ? 1 : 0);
            _muted = value;
            // Setting muted goes through instance.list, so it needs an SfxManager that has already
            // run Awake.
            for (int i = 0; i < instance.list.Count; i++)
            {
                if (value)
                {
                    instance.list[i].Mute();
                }
                else
                {
                    instance.list[i].UnMute();
                }
            }
        }
    }

    void Awake()
    {
        instance = this;
    }

    public void Register(Sfx sfx)
    {
        // A new entry takes the current mute state before it joins the list.
        if (muted) sfx.Mute();
        else sfx.UnMute();
        list.Add(sfx);
    }
}
