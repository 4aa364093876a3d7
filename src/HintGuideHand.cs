/*
 * Exposes a title Text on an object that must also carry an Image.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class HintGuideHand : MonoBehaviour
{
    [SerializeField]
    public Text titleText;
}
