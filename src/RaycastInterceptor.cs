/*
 * A Graphic whose material is a plain stored property, returning only what was assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaycastInterceptor : Graphic
{
    public override Material material { get; set; }
}
