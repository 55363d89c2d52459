using UnityEngine;

/// <summary>
/// Rotating wheel whose flames are set back to upright each frame so their sprites do not spin.
/// </summary>
public class FlameWheel : Spawnable {
  public BaseClass[] flames;

	// Update is called once per frame
	void Update () {
    tc.eulerAngles += new Vector3(0, 0, 60*Time.deltaTime);

    for (int i = 0; i < flames.Length; i++) {
      flames[i].tc.eulerAngles = Vector3.zero;
    }
  }
}
