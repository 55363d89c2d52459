/*
 * Each frame copies ColorManager's background or foreground colour onto whichever of sc, mat, txt
 * and cm are set. With keepAlpha, sc and txt keep their own alpha.
 */
using UnityEngine;

public class ColorChanger : BaseClass {
  public bool colorBg;
  public Material mat;
  public bool keepAlpha;

  void LateUpdate () {
    Color c;
    if (colorBg) c = ColorManager.instance.colorBg;
    else c = ColorManager.instance.colorFg;

    if (sc != null) {
      if (keepAlpha) c.a = sc.color.a;

      sc.color = c;
    }

    if (mat != null) mat.color = c;

    if (txt != null) {
      if (keepAlpha) c.a = txt.color.a;

      txt.color = c;
    }

    if (cm != null) cm.backgroundColor = c;
	}
}
