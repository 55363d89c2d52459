/*
 * While flashes are on, scrolls the texture offsets and pulses alpha between about 0.33 and 1 on
 * real time, so a pause does not freeze it.
 */
using UnityEngine;

public class UVMover : BaseClass
{
    public float speed1 = 10;
    public float speed2 = 8;
    public float speed3 = 10;

    void Update()
    {
        if (MenuManager.flashes)
        {
            rc.material.mainTextureOffset = new Vector2((Time.realtimeSinceStartup / speed1) % 1, (Time.realtimeSinceStartup / speed2) % 1);
            rc.material.color = new Color(1, 1, 1, Mathf.Sin(Time.realtimeSinceStartup / speed3) / 3 + 0.6666666f);
        }
    }
}
