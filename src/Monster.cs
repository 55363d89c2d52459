/*
 * Walking enemy that moves along x in dir and turns around when a short ray ahead hits layerMask.
 * When canShoot is set, a coroutine fires bullets toward the player. Update eases speed up to 30
 * and mirrors the sprite with dir. CoShoot waits until the monster is visible, the player is in
 * front of it and within 100 units vertically before each shot.
 */
using UnityEngine;
using System.Collections;

public class Monster : Spawnable {
    private float speed;
    public int dir = 1;
    public LayerMask layerMask;
    public bool canShoot;

    public AudioSource shoot;
    private void Update() {
        float dt = Time.deltaTime;
        if (dt > 0.25f) {
            dt = 0.25f;
        }

        Vector3 v = tc.position;
        // A turn sets speed to -20, which counts as 0 for motion, so the monster pauses. At 60 fps
        // the Lerp needs about 30 frames, half a second, to climb back above zero.
        speed = Mathf.Lerp(speed, 30f, dt);
        v.x += Time.deltaTime * dir * (speed<0 ? 0 : speed);
        tc.position = v;

        if(dir == 1) {
            RaycastHit2D hit = Physics2D.Raycast((Vector2)v + new Vector2(+4, 4), Vector2.right, 8, layerMask);
            if(hit.collider != null && hit.collider != cc2d) {
                dir = -1;
                speed = -20;
            }
        } else if(dir == -1) {
            RaycastHit2D hit = Physics2D.Raycast((Vector2)v + new Vector2(-4, 4), -Vector2.right, 8, layerMask);
            if(hit.collider != null && hit.collider != cc2d) {
                dir = +1;
                speed = -20;
            }
        }

        tc.localScale = new Vector3(dir, 1, 1);
    }

    void OnEnable() {
        // Unity stops coroutines when the object is disabled, so each enable from the pool starts
        // a fresh shooting loop.
        if(canShoot) {
            StartCoroutine(CoShoot());
        }
    }
    IEnumerator CoShoot() {
        while(true) {
            while(!sc.isVisible || (dir == 1 && MyPlayer.instance.tc.position.x < tc.position.x) || (dir == -1 && MyPlayer.instance.tc.position.x > tc.position.x) || Mathf.Abs(MyPlayer.instance.tc.position.y - tc.position.y) > 100) {
                yield return 0;
            }

            yield return new WaitForSeconds(Random.Range(0.5f, 2f));

			// The conditions are checked again after the random wait, because the player or the
			// direction may have changed.
			if(!sc.isVisible || (dir == 1 && MyPlayer.instance.tc.position.x < tc.position.x) || (dir == -1 && MyPlayer.instance.tc.position.x > tc.position.x) || Mathf.Abs(MyPlayer.instance.tc.position.y - tc.position.y) > 100) {
				continue;
			}

            var bullet = Game.instance.bulletSpawner.Spawn<Bullet>();
            bullet.Init(tc.position + new Vector3(0, 10, 0), dir);
            shoot.Play();

            yield return new WaitForSeconds(Random.Range(1f, 5f));
        }
    }

    void OnDrawGizmos() {
        Vector3 v = tc.position;

        Gizmos.color = Color.red;
        Gizmos.DrawLine((Vector2)v + new Vector2(+4, 4), (Vector2)v + new Vector2( +12, 4));
        Gizmos.DrawLine((Vector2)v + new Vector2(-4, 4), (Vector2)v + new Vector2( -12, 4));
    }
}
