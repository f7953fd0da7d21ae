using System;

using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class ReticleAdjuster : UnityEngine.MonoBehaviour
{
    public ReticleAdjuster(){}

    public virtual void OnEnable()
    {
        // Cancels a parent scale below 1 so the reticle keeps at least unit world size: a lossy y
        // of 0.5 sets local scale to 2.
        if (transform.lossyScale.y < 1) transform.localScale = UnityEngine.Vector3.one * (1 / transform.lossyScale.y);
    }
}
