/*
 * Internal two-value enum with default numbering: Left 0, Right 1.
 */
using UnityEngine;

internal enum CupRotateDirection
{
    Left,
    Right
}
