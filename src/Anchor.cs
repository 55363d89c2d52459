/*
 * Pins this object to one of eight edge or corner points of the screen of cam, shifted by an eased
 * pixel offset. Each LateUpdate moves offset a step toward offsetTo and picks the screen point for
 * position. It then adds offset in screen pixels, converts the result to world space and keeps the
 * object's own z.
 */
using UnityEngine;

public class Anchor : BaseClass {
    public Position position;
    public enum Position {
        TOP, LEFT, BOTTOM, RIGHT, TOP_LEFT, TOP_RIGHT, BOTTOM_LEFT, BOTTOM_RIGHT
    }
    public Vector3 offset;
    public Vector3 offsetTo;

    public Camera cam;

    void Start() {
        if(cam == null) {
            cam = Camera.main;
        }
    }

    void OnEnable() {
        if(cam == null) {
            cam = Camera.main;
        }

        // Places the object as soon as it is enabled instead of waiting for the next LateUpdate.
        LateUpdate();
    }
    public void LateUpdate() {
        offset = Vector3.Lerp(offset, offsetTo, Time.deltaTime * 10);

        // Each position sets both axes. For example, on an 800 by 600 screen TOP_RIGHT gives (800,
        // 600) and LEFT gives (0, 300).
        Vector2 screen = Vector2.zero;

        if(position == Position.TOP || position == Position.TOP_LEFT || position == Position.TOP_RIGHT) {
            screen.y = Screen.height;
        }
        if(position == Position.LEFT || position == Position.RIGHT) {
            screen.y = Screen.height / 2f;
        }
        if(position == Position.BOTTOM || position == Position.BOTTOM_LEFT || position == Position.BOTTOM_RIGHT) {
            screen.y = 0;
        }


        if(position == Position.LEFT || position == Position.TOP_LEFT || position == Position.BOTTOM_LEFT) {
            screen.x = 0;
        }
        if(position == Position.RIGHT || position == Position.TOP_RIGHT || position == Position.BOTTOM_RIGHT) {
            screen.x = Screen.width;
        }
        if(position == Position.TOP || position == Position.BOTTOM) {
            screen.x = Screen.width / 2f;
        }

        Vector3 world = cam.ScreenToWorldPoint(screen + (Vector2)offset);
        world.z = tc.position.z;
        tc.position = world;
    }
}
