/*
 * Switches this object between a hazard and plain ground every interval seconds by changing its
 * tag and sprite color. Ball reads the tag when it touches the object, so the same surface either
 * kills or carries the ball depending on timing.
 */
using UnityEngine;

public class DangerChangeable : MonoBehaviour
{
    [SerializeField]
    private float interval = 2.0f;
    private float time;
    /// <summary>
    /// This starts false, so the first switch after one interval makes the object Danger.
    /// </summary>
    private bool isDanger;

    private Color color1 = new Color();
    private Color color2 = new Color();

    void Start()
    {
        ColorUtility.TryParseHtmlString("#E24C4C", out color1);
        ColorUtility.TryParseHtmlString("#89C4BB", out color2);
    }

    void Update()
    {
        time += Time.deltaTime;
        if(time > interval)
        {
            isDanger = !isDanger;
            ChangeState();
            // Keeping the remainder holds the switches to a fixed beat.
            time -= interval;
        }
    }

    private void ChangeState()
    {
        var spriteRenderer = GetComponent<SpriteRenderer>();
        if (isDanger)
        {
            spriteRenderer.color = color1;
            gameObject.tag = "Danger";
        }
        else
        {
            spriteRenderer.color = color2;
            gameObject.tag = "Ground";
        }

    }
}
