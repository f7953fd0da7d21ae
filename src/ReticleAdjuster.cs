/*
 * On enable, sets local scale to the inverse of a world y scale below 1, so 0.5 gives 2.
 */
using System;

using UnityEngine;

[System.Serializable]
public class ReticleAdjuster : MonoBehaviour
{

    public virtual void OnEnable()
    {
        if (transform.lossyScale.y < 1) transform.localScale = Vector3.one * (1 / transform.lossyScale.y);
    }
}
