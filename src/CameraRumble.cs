/*
 * Shakes tc's local position every frame by a random XY offset scaled by intensity, which eases
 * back toward zero.
 */
using UnityEngine;

public class CameraRumble : BaseClass {
  public static CameraRumble instance;
  public float intensity;

  void Awake() {
    instance = this;
  }

  void LateUpdate () {
    Vector3 v = Vector3.zero;
    v+=Random.insideUnitSphere*intensity;
    v.z = 0;

    tc.localPosition = v;

    intensity = Mathf.Lerp(intensity, 0, Time.deltaTime*5);
  }
}
