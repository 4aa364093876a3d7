using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen-space canvas holding the star image TargetStar flies up on a win.
/// </summary>
public class StarCanvas : MonoBehaviour
{
    public Image Star;
}
