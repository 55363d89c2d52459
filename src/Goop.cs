/*
 * Fires a GoopDrop when the player is within 30 units horizontally and between 0 and 150 units
 * below it. It then waits 2 seconds before it can fire again.
 */
using UnityEngine;

public class Goop : Spawnable {
  float delay;

  public AudioSource shoot;

  void Update () {
    if (delay > 0) delay-=Time.deltaTime;
    else if (Mathf.Abs(MyPlayer.instance.tc.position.y-tc.position.y) < 160) {
      if (Mathf.Abs(MyPlayer.instance.tc.position.x-tc.position.x) < 30) {
        if (tc.position.y-MyPlayer.instance.tc.position.y > 0) {
          if (tc.position.y-MyPlayer.instance.tc.position.y < 150) {
            Game.instance.dropSpawner.Spawn<GoopDrop>().Init(this);

            delay = 2;

            shoot.Play();
          }
        }
      }
    }
	}
}
