/*
 * Holds a 2D position and a caption string, with no behavior.
 */
using UnityEngine;

public class LayoutData
{
    public Vector2 Position;
    public string Caption;
}
