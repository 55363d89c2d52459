/*
 * Moves a boss that falls under gravity, lands on layerMask colliders and hops again after a short
 * rest. Update integrates the vertical speed dY in 60-per-second ticks. CheckVertical then snaps
 * the boss to the first floor that any of three downward probes finds and starts CoJump. CoJump
 * uses the shared resting flag so that its effects run once per landing. After the pause it
 * launches the boss upward. Once activated, it also picks the player's x as the next horizontal
 * goal and drops target above the player.
 */
using UnityEngine;
using System.Collections;

public class BossMan : BaseClass {
  float gravity = 0.2f;
  float terminalVelocity = 4.0f;
  float dY;
  public LayerMask layerMask;
  public AudioSource fall;

  bool activated;

  float targetPos;

  public BaseClass target;
	
  bool resting;

  // Use this for initialization
  void Start () {
	}
	
	// Update is called once per frame
	void Update () {
    // dt counts 60 Hz ticks; a 30 fps frame gives 2, which is clamped to 1.5 so one slow frame
    // cannot make an oversized step.
    float dt = Time.deltaTime * 60;
    if (dt > 1.5f) dt = 1.5f;

    Vector3 v = tc.position;

    dY-=gravity*dt;
    if (dY < -terminalVelocity) dY = -terminalVelocity;

    // Correction for a frame longer or shorter than one tick; for dt 1.5 this is
    // (2.25-1.5)/2*0.2 = 0.075, and zero at dt 1.
    float g = (Mathf.Pow(dt, 2)-dt)/2*gravity;

    float dv = dY*dt+g;

    v.y+=dv;
    
    v = CheckVertical(v);

    // activated latches on the first frame the player is right of the boss and is never cleared
    // here.
    if (MyPlayer.instance.tc.position.x > v.x) activated = true;

    // targetPos stays 0 until the first jump after activation, so until then the boss only moves
    // vertically.
    if (activated && targetPos != 0) {
      float x = Mathf.Lerp(v.x, targetPos, Time.deltaTime*5);

      // The eased step is capped at 5 units per tick: from x 0 toward 100 at 60 fps the lerp gives
      // about 8.3, so the boss moves 5.
      if (x-v.x > 5*dt) v.x+=5*dt;
      else if (x-v.x < -5*dt) v.x-=5*dt;
      else v.x = x;
    }

    tc.position = v;
	}

  Vector3 CheckVertical(Vector3 v) {
    // Each probe starts 10 units above the new position and reaches down to it. The offsets are 0,
    // -10 and +10 in x. A hit counts only if its collider sits at most 8 units above the boss's
    // pre-move y.
    if (dY <= 0) {
      RaycastHit2D h = Physics2D.Raycast((Vector2)v + new Vector2(0, 10), -Vector2.up, 10, layerMask);
      if (h.collider != null && tc.position.y-h.collider.transform.position.y >= -8) {
        v.y = h.point.y;
        dY = 0;

        // While resting, gravity pulls dY below zero again each frame, so this starts repeatedly;
        // the resting check makes those extra runs do nothing.
        StartCoroutine(CoJump());
      }
      else {
        h = Physics2D.Raycast((Vector2)v + new Vector2(-10, 10), -Vector2.up, 10, layerMask);
        if (h.collider != null && tc.position.y-h.collider.transform.position.y >= -8) {
          v.y = h.point.y;
          dY = 0;

          StartCoroutine(CoJump());
        }
        else {
          h = Physics2D.Raycast((Vector2)v + new Vector2(10, 10), -Vector2.up, 10, layerMask);
          if (h.collider != null && tc.position.y-h.collider.transform.position.y >= -8) {
            v.y = h.point.y;
            dY = 0;

            StartCoroutine(CoJump());
          }
        }
        
      }
    }

    return v;
  }

  IEnumerator CoJump() {
    if (!resting) {
      fall.Play();

      if (MenuManager.vibrate) Handheld.Vibrate();

      resting = true;

      CameraRumble.instance.intensity = 10;

      yield return new WaitForSeconds(0.4f);

      resting = false;

      // With gravity 0.2 per tick, an upward speed of 8 peaks after about 40 ticks.
      dY = 8;

      if (activated) targetPos = MyPlayer.instance.tc.position.x;

      Vector3 v = MyPlayer.instance.tc.position;
      v.y = 210;
      target.tc.position = v;
      if (activated) target.gc.SetActive(true);
    }
  } 
}
