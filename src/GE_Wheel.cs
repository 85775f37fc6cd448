/*
 * Reports a wheel as grounded only while gval is above zero; the default of -1 reads as airborne.
 */
using UnityEngine;
using MGExtensions;

public class GE_Wheel : MonoBehaviour
{
    public float gval = -1;

    public GE_Wheel()
    {
    }

    private void Start()
    {
    }

    public bool grounded
    {
        get { return gval > 0; }
    }
}
