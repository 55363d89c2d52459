/*
 * Bouncing hazard that, while the game runs, falls under gravity counted in 60 fps frame units.
 * When it lands on layerMask, it is lifted 10 units above the hit point and relaunched upward at
 * dY 4. A hit above it stops its rise.
 */
using UnityEngine;

public class MonsterBall : Spawnable {
    private float dY;
    private float gravity = 0.08f;
    private float terminalVelocity = 4.0f;

    public LayerMask layerMask;

    void Start() {

    }

    void Update() {
        if(!Game.instance.running) {
            return;
        }

        float dt = Time.deltaTime * 60.0f;
        if(dt > 1.5f) {
            dt = 1.5f;
        }

        Vector3 v = tc.position;

        dY -= gravity * dt;
        if(dY < -terminalVelocity) {
            dY = -terminalVelocity;
        }

        // Correction for steps longer than one frame: at dt 1 it is 0, and at dt 1.5 it is (2.25 -
        // 1.5) / 2 * 0.08 = 0.03.
        float acc = (Mathf.Pow(dt, 2) - dt) / 2 * gravity;
        float dist = dY * dt + acc;
        v.y += dist;
        v = CheckVertical(v);
        tc.position = v;
    }

    Vector3 CheckVertical(Vector3 v) {
        if(dY <= 0) {
            RaycastHit2D hit = Physics2D.Raycast((Vector2)v + new Vector2(0, +0), -Vector2.up, 10f, layerMask);
            if(hit.collider != null) {
                // A landing counts only if the ball was at most 8 units below the pivot of the
                // collider it hit.
                if(tc.position.y - hit.collider.transform.position.y >= -8) {
                    v.y = hit.point.y + 10;
                    dY = +4;
                }
            }
        } else {
            RaycastHit2D hit = Physics2D.Raycast((Vector2)v + new Vector2(0, +0), +Vector2.up, 10f, layerMask);
            if(hit.collider != null) {
                v.y = hit.point.y - 10;
                dY = 0;
            }
        }

        return v;
    }
}
