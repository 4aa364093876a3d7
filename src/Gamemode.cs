/*
 * Internal enum with default numbering: Normal 0, Continuous 1, ContinuousVertical 2.
 */
using UnityEngine;

internal enum GameMode
{
    Normal,
    Continuous,
    ContinuousVertical,
}
