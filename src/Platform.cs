/*
 * Moving platform row. Only a platform with brain set moves, at 40 units per second along x. It
 * shifts every child by the same delta and hands that delta to MyPlayer.instance when the player
 * stands on it or on a child. It reverses when an 8-unit ray hits layerMask: rightward from
 * children.Count * 16 units ahead (48 with three children), or leftward from its own position.
 */
using UnityEngine;
using System.Collections.Generic;

public class Platform : Spawnable {
    public bool brain;
    private int dir = 1;

    public List<Platform> children;

    public LayerMask layerMask;

    void OnEnable() {

    }
    void Update() {
        if(brain) {
            Vector3 v = tc.position;

            float delta = Time.deltaTime * dir * 40;
            v.x += delta;

            MyPlayer player = MyPlayer.instance;
            if(player.currentPlatform == this) {
                player.delta = delta;
            }

            for(int i = 0; i < children.Count; i++) {
                children[i].tc.position += new Vector3(delta, 0, 0);

                if(player.currentPlatform == children[i]) {
                    player.delta = delta;
                }
            }

            if(dir == 1) {
                RaycastHit2D hit = Physics2D.Raycast((Vector2)v + new Vector2(children.Count * 16, 0), Vector2.right, 8, layerMask);
                if(hit.collider != null) {
                    dir = -1;
                }
            }

            if(dir == -1) {
                RaycastHit2D hit = Physics2D.Raycast((Vector2)v, -Vector2.right, 8, layerMask);
                if(hit.collider != null) {
                    dir = +1;
                }
            }

            tc.position = v;
        }
    }
}
