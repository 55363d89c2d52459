using UnityEngine;
using System;
using System.Collections;

public class TakeScreenshot : MonoBehaviour
{
    int screenshotCount = 0;
    public int scale = 1;

    /// <summary>
    /// Editor only. Every two seconds it captures the screen at scale times the resolution, until
    /// the object is destroyed. Slashes and colons in the date are replaced because they would act
    /// as path separators or are not allowed in file names.
    /// </summary>
    IEnumerator Start()
    {
        if (Application.isEditor)
        {
            while (true)
            {
                yield return new WaitForSeconds(2);
                screenshotCount++;
                string screenshotFilename = "screenshot " + Screen.width * scale + " " + Screen.height * scale + " " + DateTime.Now.ToString().Replace("/", "-").Replace(":", "-") + ".png";
                Application.CaptureScreenshot(screenshotFilename, scale);
            }
        }
    }
}
