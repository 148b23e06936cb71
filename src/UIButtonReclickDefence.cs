/*
 * Declares an empty component that can be added from the component menu.
 */
using UnityEngine;

[AddComponentMenu("GALNEVEX/UI/Button Reclick Defence")]
public class UIButtonReclickDefence : MonoBehaviour {
}
