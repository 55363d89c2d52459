/*
 * Plays src once, the given number of seconds after Start begins, with Start run as a coroutine.
 */
using UnityEngine;
using System.Collections;

public class PlaySoundAfter : MonoBehaviour
{

    public AudioSource src;
    public float seconds;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(seconds);
        src.Play();
    }
}
