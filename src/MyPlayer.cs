/*
 * Controls the player: reads touch and arrow-key input, turns and jumps, integrates speed and
 * gravity, and resolves collisions with raycasts. It also rides moving platforms, keeps the camera
 * inside the level bounds and handles death and the level exit. Each Update reads input, applies a
 * short grounded grace period, moves, runs CheckVertical before CheckHorizontal so the wall test
 * sees this frame's grounded flag, and ends with UpdateCam. A moving Platform writes delta, which
 * Update adds once and then clears. Start publishes the static instance that Monster and Platform
 * read.
 */
using UnityEngine;

public class MyPlayer : BaseClass {
    public static MyPlayer instance;
    public int dir = 1;

    public float speed = 1;
    private float gravity = 0.2f;
    private float terminalVelocity = 4.0f;
    private float dY;

    private bool grounded;
    /// <summary>
    /// Grace period that lasts 0.1 seconds after leaving the ground; turning and jumping still work
    /// during it.
    /// </summary>
    private float countAsGrounded;

    /// <summary>
    /// Starts as the Walk hash so the first grounded frame does not restart the Walk state.
    /// </summary>
    private int animCurrent = Animator.StringToHash("Walk");
    private int animWalk = Animator.StringToHash("Walk");
    private int animJump = Animator.StringToHash("Jump");
    private int animDead = Animator.StringToHash("Dead");

    public LayerMask blockMask;
    public LayerMask platformMask;
    public LayerMask combinedMask;

    public Transform camTrans;
    public Camera cam;

    public Platform currentPlatform;
    public float delta;

    public AudioSource gameOver;
    public AudioSource jump;
    public AudioSource turn;
    public AudioSource end;

    public float levelTop;
    public float levelRight;
    /// <summary>
    /// Allows one action per press: each flag is set when its turn or jump fires and cleared only
    /// when that input is released.
    /// </summary>
    private bool leftUsed;
    private bool rightUsed;

    private bool dead;

    void Start() {
        instance = this;

        Vector3 camPos = camTrans.position;
        camPos.y = tc.position.y + 16;
        camPos.x = tc.position.x;

        // The bottom-left screen corner relative to the camera: minus the half extents of the view.
        Vector2 corner = camTrans.InverseTransformPoint(cam.ScreenToWorldPoint(new Vector2(0, 0)));

        // -corner is the half-size of the view. With corner (-80, -60) and player y 10, the camera
        // y of 26 puts the bottom at -34, so the camera is raised to 60 and the bottom rests at 0.
        float bottomY = camPos.y + corner.y;
        float topY = camPos.y - corner.y;
        float leftX = camPos.x + corner.x;
        float rightX = camPos.x - corner.x;
        if(bottomY < 0) {
            camPos.y = -corner.y;
        }
        if(topY > levelTop) {
            camPos.y = levelTop + corner.y;
        }
        if(leftX < -8) {
            camPos.x = -8 - corner.x;
        }
        if(rightX > levelRight) {
            camPos.x = levelRight + corner.x;
        }
        camTrans.position = camPos;
    }

    public Oil oil1;
    public Oil oil2;
    public BaseClass btnLeft;
    public BaseClass btnRight;

    void Update() {
        bool rightTouched = false;
        bool jumpHeld = false;
        bool turnHeld = false;
        for(int i = 0; i < Input.touchCount; i++) {
            // Only touches in the lower half of the screen count: the left half turns, the right
            // half jumps, and the matching Oil marker follows the touch.
            if(Input.touches[i].position.y < Screen.height / 2) {
                if(Input.touches[i].position.x < Screen.width / 2f) {
                    turnHeld = true;
                    oil1.tc.position = cam.ScreenToWorldPoint(Input.touches[i].position) + new Vector3(0, 0, 10);
                    oil1.visible = true;
                } else {
                    if(!rightTouched) {
                        jumpHeld = true;
                        oil2.tc.position = cam.ScreenToWorldPoint(Input.touches[i].position) + new Vector3(0, 0, 10);
                        oil2.visible = true;
                    }
                }
            }
        }

        if(Input.GetKey(KeyCode.LeftArrow)) {
            turnHeld = true;
            oil1.visible = true;
        }

        if(Input.GetKey(KeyCode.RightArrow)) {
            jumpHeld = true;
            oil2.visible = true;
        }

        // Releasing an input re-arms its action and hides its marker.
        if(!turnHeld) {
            leftUsed = false;
            oil1.visible = false;
        }
        if(!jumpHeld) {
            rightUsed = false;
            oil2.visible = false;
        }

        // Runs before the running check, so after the level ends the player is still pulled into
        // the door and shrunk to 0.8.
        if(Game.instance.levelCompleted) {
            tc.position = Vector3.Lerp(tc.position, Game.instance.door.tc.position + new Vector3(0, 2, 0), Time.deltaTime * 10);
            tc.localScale = Vector3.Lerp(tc.localScale, new Vector3(0.8f, 0.8f, 1), Time.deltaTime * 10);
        }

        if(!Game.instance.running) {
            return;
        }

        if(grounded) {
            countAsGrounded = 0.1f;
        } else {
            countAsGrounded -= Time.deltaTime;
        }

        if(countAsGrounded > 0) {
            if(animCurrent != animWalk) {
                anim.Play(animWalk);
                animCurrent = animWalk;
            }

            if(turnHeld && !leftUsed) {
                leftUsed = true;
                dir *= -1;

                btnLeft.gc.SetActive(false);
                turn.Play();
            }
            if(jumpHeld && !rightUsed) {
                rightUsed = true;
                // Ending the grace period at once makes the next frame play Jump and prevents any
                // turn in the air.
                dY = 6;

                btnRight.gc.SetActive(false);
                countAsGrounded = 0;
                jump.Play();
            }
        } else {
            if(animCurrent != animJump) {
                anim.Play(animJump);
                animCurrent = animJump;
            }
        }



        float dt = Time.deltaTime;
        if(dt > 0.25f) {
            dt = 0.25f;
        }
        // speed eases toward dir (1 or -1), so a turn reverses motion gradually. At full speed the
        // player moves 75 units per second, plus any platform delta.
        speed = Mathf.Lerp(speed, dir, dt * 5f);

        float frames = Time.deltaTime * 60.0f;
        if(frames > 1.5f) {
            frames = 1.5f;
        }

        Vector3 v = tc.position;
        v.x += speed * dt * 75 + delta;
        delta = 0;

        dY -= gravity * frames;
        if(dY < -terminalVelocity) {
            dY = -terminalVelocity;
        }


        // Correction for steps longer than one 60 fps frame, as in MonsterBall: 0 at one frame and
        // (2.25 - 1.5) / 2 * 0.2 = 0.075 at 1.5 frames.
        float acc = (Mathf.Pow(frames, 2) - frames) / 2 * gravity;
        float dist = dY * frames + acc;
        v.y += dist;

        v = CheckVertical(v);
        v = CheckHorizontal(v);

        tc.localScale = new Vector3(dir, 1, 1);

        tc.position = v;

        // Falling below y -35, or leaving the x range from -10 to 10 past
        // Game.instance.player.levelRight, kills the player.
        if(v.y < -35 || v.x < -10 || v.x > Game.instance.player.levelRight + 10) {
            Die();
        }

        UpdateCam();
    }

    /// <summary>
    /// Aims 16 units above the player and 64 units ahead in the facing direction. It clamps that
    /// target as Start does, but with the right limit 8 units short of levelRight, then eases
    /// toward it at 2 times deltaTime per frame.
    /// </summary>
    void UpdateCam() {
        Vector3 camPos = camTrans.position;

        float cameraY = tc.position.y + 16;
        float cameraX = tc.position.x + 64 * dir;

        Vector2 corner = camTrans.InverseTransformPoint(cam.ScreenToWorldPoint(new Vector2(0, 0)));

        float bottomY = cameraY + corner.y;
        float topY = cameraY - corner.y;
        float leftX = cameraX + corner.x;
        float rightX = cameraX - corner.x;
        if(bottomY < 0) {
            cameraY = -corner.y;
        }
        if(topY > levelTop) {
            cameraY = levelTop + corner.y;
        }

        if(leftX < -8) {
            cameraX = -8 - corner.x;
        }
        if(rightX > levelRight - 8) {
            cameraX = levelRight - 8 + corner.x;
        }

        camPos.x = Mathf.Lerp(camPos.x, cameraX, Time.deltaTime * 2.0f);
        camPos.y = Mathf.Lerp(camPos.y, cameraY, Time.deltaTime * 2.0f);

        camTrans.position = camPos;
    }

    Vector3 CheckVertical(Vector3 v) {
        if(dY <= 0) {
            // platformBelow collects a platform hit; stays null on solid ground so the platform
            // carry stops.
            platformBelow = null;

            // Two downward rays, at x+4 and then x-4, start 5 units above the feet and reach down
            // to them, testing combinedMask. The first accepted hit snaps the feet onto it and
            // zeroes dY. A hit is accepted only if the player was at most 8 units below the
            // collider's pivot.
            RaycastHit2D hit = Physics2D.Raycast((Vector2)v + new Vector2(+4, 5), -Vector2.up, 5f, combinedMask);
            if(hit.collider != null && tc.position.y - hit.collider.transform.position.y >= -8) {
                // A hit on layer 9 is taken as a Platform, and that platform's movement then
                // carries the player.
                if(hit.collider.gameObject.layer == 9) {
                    platformBelow = hit.collider.GetComponent<Platform>();
                }
                grounded = true;

                v.y = hit.point.y;
                dY = 0;
            } else {
                hit = Physics2D.Raycast((Vector2)v + new Vector2(-4, 5), -Vector2.up, 5f, combinedMask);
                if(hit.collider != null && tc.position.y - hit.collider.transform.position.y >= -8) {
                    if(hit.collider.gameObject.layer == 9) {
                        platformBelow = hit.collider.GetComponent<Platform>();
                    }
                    grounded = true;

                    v.y = hit.point.y;
                    dY = 0;
                } else {
                    grounded = false;
                }
            }
            currentPlatform = platformBelow;
        } else {
            // While rising, rays from 21 to 26 units up test only blockMask. A hit puts the head
            // 26 units below the hit point and stops the rise.
            RaycastHit2D hit = Physics2D.Raycast((Vector2)v + new Vector2(+4, 21), +Vector2.up, 5f, blockMask);
            if(hit.collider != null) {
                v.y = hit.point.y - 26;
                dY = 0;
            } else {
                hit = Physics2D.Raycast((Vector2)v + new Vector2(-4, 21), +Vector2.up, 5f, blockMask);
                if(hit.collider != null) {
                    v.y = hit.point.y - 26;
                    dY = 0;
                }
            }
            grounded = false;
            currentPlatform = null;
        }
        return v;
    }

    Platform platformBelow;

    /// <summary>
    /// Probes 9 units in the direction of speed's sign, from 2 units left of the player at heights
    /// 4 and 20; a speed of zero counts as left. A wall hit moves x 5 units back from it. On the
    /// ground the player bounces, reversing facing and keeping a third of its speed; in the air
    /// speed drops to 0.
    /// </summary>
    Vector3 CheckHorizontal(Vector3 v) {
        int dir = (speed > 0) ? 1 : -1;

        RaycastHit2D hit = Physics2D.Raycast((Vector2)v + new Vector2(-2, +4), +Vector2.right * dir, 9f, blockMask);
        if(hit.collider != null) {
            v.x = hit.point.x - 5 * dir;
            if(grounded) {
                this.dir *= -1;
                this.speed /= 3f;
            } else {
                speed = 0;
            }
        } else {
            hit = Physics2D.Raycast((Vector2)v + new Vector2(-2, +20), +Vector2.right * dir, 9f, blockMask);
            if(hit.collider != null) {
                v.x = hit.point.x - 5 * dir;
                if(grounded) {
                    this.dir *= -1;
                    this.speed /= 3f;
                } else {
                    speed = 0;
                }
            }
        }

        return v;
    }

    void OnDrawGizmos() {
        Gizmos.DrawLine(tc.position + new Vector3(4, 4, 0), tc.position + new Vector3(4, 0, 0));
        Gizmos.color = Color.red;
        Gizmos.DrawLine(tc.position + new Vector3(+0, 21, 0), tc.position + new Vector3(+0, 26, 0));
    }

    /// <summary>
    /// The dead flag makes this run only once, however many triggers or bounds checks call it.
    /// </summary>
    public void Die() {
        if(dead) {
            return;
        }

        CameraRumble.instance.intensity = 10;
        if(MenuManager.vibrate) {
            Handheld.Vibrate();
        }
        dead = true;
        gameOver.Play();
        anim.Play(animDead);
        Game.instance.GameOver();
    }

    public void OnTriggerEnter2D(Collider2D other) {
        // Trigger layer 11 ends the level and plays the end sound; layer 12 kills the player.
        if(other.gameObject.layer == 11) {
            Game.instance.EndLevel();
            end.Play();
        }
        if(other.gameObject.layer == 12) {
            Die();
        }
    }
}
