/*
 * Pulses the text's alpha between 0 and 1 along a sine wave.
 */
using UnityEngine;

public class TextBlink : MonoBehaviour
{
    public TextMesh text;

    void Update()
    {
        Color c = text.color;
        c.a = Mathf.Sin(Time.time * 10) / 2 + 0.5f;
        text.color = c;
    }
}
