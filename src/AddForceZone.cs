/*
 * Holds inspector-set force settings: an on/off flag, a magnitude and a direction.
 */
using UnityEngine;

public class AddForceZone : MonoBehaviour
{
    public bool isUseForce = false;

    public float addforce = 1;

    public Vector3 forceDirection = Vector3.zero;
}
