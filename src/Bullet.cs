/*
 * Moves the bullet horizontally at 80 units per second in dir. It starts 8 units ahead and is
 * retired after 150 units, roughly 1.9 seconds. On touching the player it is retired and the
 * player dies.
 */
using UnityEngine;

public class Bullet : Spawnable {
  public int dir;

  float moved;

  public void Init(Vector3 pos, int dir) {
    tc.position = pos + new Vector3(dir*8, 0, 0);
    this.dir = dir;
    moved = 0;
  }

	// Update is called once per frame
	void Update () {
    moved+=Time.deltaTime*80;

    tc.position += new Vector3(dir*Time.deltaTime*80, 0, 0);

    if (moved > 150) spawner.Retire(this);
  }

  void OnTriggerEnter2D(Collider2D other) {
    if (other.gameObject == MyPlayer.instance.gc) {
      spawner.Retire(this);
      MyPlayer.instance.Die();
    }
  } 
}
