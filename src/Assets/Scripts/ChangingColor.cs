/*
 * Cycles a TextMeshPro label's colour around the hue wheel forever. Six ramps of 91 steps each
 * move one RGB channel between 0 and 1, taking the colour from red to magenta, blue, cyan, green,
 * yellow and back to red.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ChangingColor : MonoBehaviour {
    public TextMeshProUGUI text;
    /// <summary>
    /// WaitForSeconds resumes no sooner than the next frame, so each step usually lasts one frame.
    /// A full cycle of 546 steps therefore takes about 546 frames.
    /// </summary>
    private float stepDelay = 0.002f;
    // Start is called before the first frame update
    void Start() {
        StartCoroutine(changeColor());
    }

    private IEnumerator changeColor() {
        // The loop has no exit, so the coroutine ends only when this object is deactivated or
        // destroyed.
        while (true) {
            for (int i = 0; i <= 90; i++) {
                text.color = new Color(1f, 0f, i / 90f);
                yield return new WaitForSeconds(stepDelay);
            }
            for (int i = 90; i >= 0; i--) {
                text.color = new Color(i / 90f, 0f, 1f);
                yield return new WaitForSeconds(stepDelay);
            }
            for (int i = 0; i <= 90; i++) {
                text.color = new Color(0f, i / 90f, 1f);
                yield return new WaitForSeconds(stepDelay);
            }
            for (int i = 90; i >= 0; i--) {
                text.color = new Color(0f, 1f, i / 90f);
                yield return new WaitForSeconds(stepDelay);
            }
            for (int i = 0; i <= 90; i++) {
                text.color = new Color(i / 90f, 1f, 0f);
                yield return new WaitForSeconds(stepDelay);
            }
            for (int i = 90; i >= 0; i--) {
                text.color = new Color(1f, i / 90f, 0f);
                yield return new WaitForSeconds(stepDelay);
            }
        }
    }
}
