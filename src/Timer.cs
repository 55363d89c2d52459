/*
 * Draws a time given in seconds as digit sprites. digits[0..1] show hundredths, [2..3] seconds and
 * [4..5] minutes. [6..8] show the hundreds, thousands and ten-thousands of minutes, each hidden
 * until minutes reach that size. Sprites are indexed by digit value, so sprites needs ten entries,
 * from 0 to 9.
 */
using UnityEngine;

public class Timer : BaseClass {
    public BaseClass[] digits;
	public Sprite[] sprites;

    void Awake() {
        Show(0);
    }

    public void Show(float time) {
        float hundredths, seconds, minutes;

        // Example: 125.437 gives hundredths 43, seconds 5 and minutes 2, so digits [5] down to [0]
        // show 0, 2, 0, 5, 4, 3.
        hundredths = Mathf.Floor((time % 1) * 100);
        seconds = Mathf.Floor(time) % 60;
        minutes = Mathf.Floor(Mathf.Floor(time) / 60);

        digits[0].sc.sprite = sprites[(int)Mathf.Floor(hundredths % 10)];
        if(hundredths < 10)
            digits[1].sc.sprite = sprites[0];
        else
            digits[1].sc.sprite = sprites[(int)Mathf.Floor(hundredths / 10)];

        digits[2].sc.sprite = sprites[(int)Mathf.Floor(seconds % 10)];
        if(seconds < 10)
            digits[3].sc.sprite = sprites[0];
        else
            digits[3].sc.sprite = sprites[(int)Mathf.Floor(seconds / 10)];

        digits[4].sc.sprite = sprites[(int)Mathf.Floor(minutes % 10)];
        if(minutes < 10)
            digits[5].sc.sprite = sprites[0];
        else
            digits[5].sc.sprite = sprites[(int)Mathf.Floor((minutes / 10) % 10)];

        if(minutes < 100)
            digits[6].gc.SetActive(false);
        else {
            digits[6].sc.sprite = sprites[(int)Mathf.Floor((minutes / 100) % 10)];
            digits[6].gc.SetActive(true);
        }

        if(minutes < 1000)
            digits[7].gc.SetActive(false);
        else {
            digits[7].sc.sprite = sprites[(int)Mathf.Floor((minutes / 1000) % 10)];
            digits[7].gc.SetActive(true);
        }

        if(minutes < 10000)
            digits[8].gc.SetActive(false);
        else {
            digits[8].sc.sprite = sprites[(int)Mathf.Floor((minutes / 10000) % 10)];
            digits[8].gc.SetActive(true);
        }
    }
}
