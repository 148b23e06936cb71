/*
 * Holds the acquire sound that WealthBase reads from its loaded model.
 */
using UnityEngine;

public class WealthInfo : MonoBehaviour
{
    public AudioClip m_AudioClip;
}
