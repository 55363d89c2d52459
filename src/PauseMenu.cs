/*
 * Shows a pause overlay by slowing time almost to a stop and running its animation at a speed
 * scaled back up; Hide restores time, the animation speed and the pause button.
 */
using UnityEngine;
using System.Collections;
public class PauseMenu : BaseClass
{
    public int clip;
    public GameObject btnPause;

    void Awake()
    {
        clip = Animator.StringToHash(name);
    }

    public void Show()
    {
        // Kept above zero so that 1 / Time.timeScale stays finite: 1 / 0.00001 = 100000.
        Time.timeScale = 0.00001f;
        gc.SetActive(true);
        StartCoroutine(SetAnimSpeed());
        btnPause.SetActive(false);
        Everyplay.PauseRecording();
    }

    IEnumerator SetAnimSpeed()
    {
        yield return 0;
        anim.speed = 1 / Time.timeScale;
        if (anim != null)
        {
            anim.Play(clip);
        }
    }

    public void Hide()
    {
        Time.timeScale = 1;
        gc.SetActive(false);
        btnPause.SetActive(true);
        anim.speed = 1;
        Everyplay.ResumeRecording();
    }
}
