/*
 * Tints a sprite by running coroutines that blend its color toward a target over time. Start picks
 * a random background shade. BackgroundChange maps a piece color to its background shade and
 * remembers it as the color to return to. Grey and Rainbow play short effects that end on that
 * remembered color. Each public effect first stops all running coroutines, so only one blend
 * writes the color at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BackgroundColor : MonoBehaviour {
    private ColorControl colorControl;

    public SpriteRenderer spriteRenderer;
    public SpriteRenderer background;

    private Color bgGrey;
    private Color origin;
    
    void Start() {
        colorControl = GameObject.FindGameObjectWithTag("GameController").GetComponent<ColorControl>();
        bgGrey = colorControl.bgGrey;

        Color[] color = new Color[] { colorControl.bgBlue, colorControl.bgGreen, colorControl.bgRed, colorControl.bgYellow };
        BackgroundChange(color[Random.Range(0, color.Length)]);
    }
    
    IEnumerator TurnColor(Color end, float time) {
        float t = Time.time;
        Color start = spriteRenderer.color;

        while (spriteRenderer.color != end) {
            // Color.Lerp clamps its factor to 1, so after time seconds the color reaches end and
            // the loop exits; with time 1/3 the color is halfway at 1/6 s.
            spriteRenderer.color = Color.Lerp(start, end, (Time.time - t) / time);
            yield return null;
        }
    }

    public IEnumerator BackgoundFlash(Color target, Color end) {
        // Waits for the one-third-second blend to the flash color, then starts a two-thirds-second
        // blend back without waiting for it.
        yield return StartCoroutine(TurnColor(target, 1f / 3f));
        StartCoroutine(TurnColor(end, 2f / 3f));
    }

    public void BackgroundChange(Color end) {
        StopAllCoroutines();

        // Piece colors are swapped for their background shades; any other color is used as given.
        if (end == colorControl.red)
            end = colorControl.bgRed;
        else if (end == colorControl.blue)
            end = colorControl.bgBlue;
        else if (end == colorControl.green)
            end = colorControl.bgGreen;
        else if (end == colorControl.yellow)
            end = colorControl.bgYellow;

        // Stored so Grey can flash back to this color afterwards.
        origin = end;
        StartCoroutine(TurnColor(end, 1));
    }

    public void Grey() {
        StopAllCoroutines();
        StartCoroutine(BackgoundFlash(bgGrey, origin));
    }

    public void Rainbow() {
        StopAllCoroutines();
        StartCoroutine(RainbowCoroutine());
    }

    IEnumerator RainbowCoroutine() {
        // The current color is saved before cycling so the sequence can return to it.
        origin = spriteRenderer.color;

        yield return StartCoroutine(TurnColor(colorControl.bgBlue, 1f / 6f));
        yield return StartCoroutine(TurnColor(colorControl.bgGreen, 1f / 6f));
        yield return StartCoroutine(TurnColor(colorControl.bgRed, 1f / 6f));
        yield return StartCoroutine(TurnColor(colorControl.bgYellow, 1f / 6f));

        // Four steps of one sixth of a second each, then one more back to the saved color, take
        // five sixths of a second in total.
        StartCoroutine(TurnColor(origin, 1f / 6f));
    }

    public void TurnToBlack() {
        // This changes the separate background renderer, not the tinted sprite.
        background.color = Color.black;
    }
}
