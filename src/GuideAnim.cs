/*
 * Pulses a guide highlight: a timer goes back and forth between 0 and 1, and the circle size and
 * finger position move that far toward their offsets from the values cached in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideAnim : MonoBehaviour
{

    public RectTransform circle;
    public RectTransform finger;

    public float speed = 1;

    private Vector2 circleSizeDelta;
    private Vector2 fingerAnchoredPosition;

    public Vector2 circleOffset;
    public Vector2 fingerOffset;

    private float timer;

    private float addition = 1;

    // Use this for initialization
    void Start()
    {
        // The base values are cached so the offsets add to the original layout instead of piling
        // up each frame.
        circleSizeDelta = circle.sizeDelta;
        fingerAnchoredPosition = finger.anchoredPosition;
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime * speed * addition;
        if (timer > 1)
        {
            // The overshoot is reflected. Example: 0.95 plus 0.1 gives 1.05, which becomes 0.95,
            // and the timer then counts down.
            timer = 2 - timer;
            addition = -1;
        }
        if (timer < 0)
        {
            timer = -timer;
            addition = 1;
        }
        circle.sizeDelta = circleSizeDelta + Vector2.Lerp(Vector2.zero, circleOffset, timer);
        finger.anchoredPosition = fingerAnchoredPosition + Vector2.Lerp(Vector2.zero, fingerOffset, timer);
    }
}
