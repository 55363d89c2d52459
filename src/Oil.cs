/*
 * Fades the sprite's alpha toward 1 or 0 according to visible, starting fully transparent.
 */
using UnityEngine;

public class Oil : BaseClass {
    public bool visible;
    void Awake() {
        sc.color = new Color(1, 1, 1, 0);
    }

    void Update() {
        sc.color = new Color(1, 1, 1, Mathf.Lerp(sc.color.a, visible ? 1 : 0, Time.deltaTime * 5));
    }
}
