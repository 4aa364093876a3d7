/*
 * Draws a line with the simulated mouse on level 12. Holding the button and moving spends ink,
 * which the star bar shows, while the ball hangs without gravity; releasing builds the line's
 * colliders and lets the ball fall.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DrawTests
{
    [Fact]
    public void PressingAndMovingDrawsALineThatSpendsInkAndReleasingWakesTheBall()
    {
        Scene.Levels();
        // The ink powder prefab the painter loads at its first line.
        Host.Prefab("Prefabs/Powder/PowderParticleSystem").AddComponent<ParticleSystem>();
        SceneNavigator.GotoLevel(12);
        Host.Run(1f);
        Rigidbody2D ball = GameController.Instance.ballRigidbody;
        var bar = GameObject.Find("LevelUI/NavBar/StarProgress/Bar").GetComponent<Image>();
        Assert.Equal(1f, bar.fillAmount);

        // x runs 200, 300 … 800: seven held frames give seven points, so the finished line has six
        // segments between them.
        for (int x = 200; x <= 800; x += 100)
        {
            Input.SimulateMouse(new Vector3(x, 600, 0), true);
            Host.Frame();
        }
        var line = Object.FindObjectOfType<LineRenderer>();
        Assert.Equal(7, line.positionCount);
        Assert.True(bar.fillAmount < 1f);
        Assert.Equal(0, ball.gravityScale);

        Input.SimulateMouse(new Vector3(800, 600, 0), false);
        Host.Frame();
        Assert.Equal(new[] { line.gameObject }, GameObject.FindGameObjectsWithTag("Line"));
        var segments = line.transform.Cast<Transform>().Select(t => t.GetComponent<BoxCollider2D>()).ToArray();
        Assert.Equal(6, segments.Length);
        Assert.All(segments, c => Assert.True(c.enabled));
        Assert.Equal(1, ball.gravityScale);
        Assert.Equal(new[] { line.GetComponent<Rigidbody2D>() }, GameController.Instance.rigid2Line);
    }
}
