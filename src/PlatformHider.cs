/*
 * Deactivates its own object in Awake whenever hideOnDroid is set.
 */
using UnityEngine;
public class PlatformHider : BaseClass
{
    public bool hideOniOS;
    public bool hideOnDroid;

    void Awake()
    {
        if (hideOnDroid)
        {
            gc.SetActive(false);
            Debug.Log("Hiding on Droid");
        }
    }
}
