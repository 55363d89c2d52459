/*
 * Publishes the current level's colours. The background swings between two level colours on a sine
 * of time. It then blends toward the flash colour as flash rises during short bursts that the
 * Flash coroutine schedules every 1–3 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ColorManager : BaseClass {
  public static ColorManager instance;
  public Color colorBg;
  public Color colorFg;

  public Level level;

  bool doFlash;
  float flash;

  void Awake() {
    instance = this;

    StartCoroutine(Flash());
  }

  IEnumerator Flash() {
    while (true) {
      yield return new WaitForSeconds(Random.Range(1.0f, 3.0f));

      // The upper bound is redrawn on each loop test, with values from 1 to 4.
      for (int i = 0; i < Random.Range(1, 5); i++) {
        if (MenuManager.flashes) doFlash = true;

        yield return new WaitForSeconds(.05f);

        doFlash = false;

        yield return new WaitForSeconds(Random.Range(.1f, .2f));
      }
    }
  }

  void Update() {
    if (level != null) {
      colorBg = Color.Lerp(level.colorBg1, level.colorBg2, Mathf.Sin(Time.time)/2+.5f);
      colorFg = level.colorFg;

      // Dividing by timeScale makes the easing follow real time rather than scaled time.
      if (doFlash) flash = Mathf.Lerp(flash, 1, Time.deltaTime*40/Time.timeScale);
      else flash = Mathf.Lerp(flash, 0, Time.deltaTime*40/Time.timeScale);

      colorBg = Color.Lerp(colorBg, level.colorFlash, flash);
    }
  }
}
