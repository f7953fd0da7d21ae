/*
 * Makes a GUI-textured marker pulse: Update rescales it from its starting scale every frame and
 * pins its z at 99, and SetColor tints its texture.
 */
using System;

using UnityEngine;

[System.Serializable]
[AddComponentMenu("Misc/Beacon")]
public class Beacon : MonoBehaviour
{
    private Vector3 baseScale;

    private float timer;

    public virtual void Start()
    {
        baseScale = transform.localScale;
    }

    public virtual void SetColor(Color col)
    {
        this.guiTexture.color = col;
    }

    public virtual void Update()
    {
        // The factor runs from 1 when sin(timer) is 0 down to 0.25 when its absolute value is 1,
        // and timer advances 5 per scaled second.
        transform.localScale = baseScale * (.25f + .75f *
                                              (1- Mathf.Abs(Mathf.Sin(timer))));
        Vector3 pos = transform.position;
        pos.z = 99;
        transform.position = pos;
        timer += Time.deltaTime * 5;
    }
}
