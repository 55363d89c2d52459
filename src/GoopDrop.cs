/*
 * Falls straight down from 14 units below its Goop at 120 units per second. It is retired after
 * 150 units, or on touching the player, whom it kills.
 */
using UnityEngine;

public class GoopDrop : Spawnable {
  float moved;

  public void Init(Goop goop) {
    tc.position = goop.tc.position + new Vector3(0, -14, 0);
    moved = 0;
  }

  void Update () {
    moved+=Time.deltaTime*120;

    tc.position += new Vector3(0, -Time.deltaTime*120, 0);

    if (moved > 150) spawner.Retire(this);
  }

  void OnTriggerEnter2D(Collider2D other) {
    if (other.gameObject == MyPlayer.instance.gc) {
      spawner.Retire(this);
      MyPlayer.instance.Die();
    }
  }
}
