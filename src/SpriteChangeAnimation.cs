/*
 * Cycles a UISprite through a list of sprite names, switching every delayTime seconds as measured
 * by TimeHelper.time, either in order or at random.
 */
using System;
using UnityEngine;

public class SpriteChangeAnimation : MonoBehaviour
{
    public UISprite uiSprite;

    public string[] spriteNames;

    public float delayTime = 0f;

    public bool isRand = false;

    int m_spriteIndex;
    float m_nextDelayTime = 0f;

    // Use this for initialization
    void Awake()
    {
        // Falls back to the UISprite on the same object when none is assigned.
        if (uiSprite == null)
            uiSprite = GetComponent<UISprite>();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateSprite();
    }

    void UpdateSprite()
    {
        // m_nextDelayTime starts at 0, so the first switch happens as soon as TimeHelper.time is
        // positive; a delayTime of 0 switches on every such frame.
        if (m_nextDelayTime < TimeHelper.time)
        {
            m_nextDelayTime = TimeHelper.time + delayTime;

            if (isRand)
            {
                // The upper bound is exclusive, so any valid index can be picked, including the
                // current one again.
                m_spriteIndex = UnityEngine.Random.Range(0, spriteNames.Length);
            }
            else
            {
                // Increments before use: with three names the first one shown is index 1, followed
                // by 2, 0, 1.
                ++m_spriteIndex;
                m_spriteIndex %= spriteNames.Length;
            }

            uiSprite.spriteName = spriteNames[m_spriteIndex];
        }
    }
}
