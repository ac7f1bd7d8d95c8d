/*
 * Holds a light color and a material color as public fields.
 */
using UnityEngine;

public class LightEmitter: MonoBehaviour {

    public Color lightColor;
    public Color materialColor;
}
