/*
 * Gathers the ItemBox components under this object and calls InitSetting on each one. Initialize
 * appends to the list without clearing it first, and SetItemBoxShuffle calls Initialize every time
 * it runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemBoxShuffle : MonoBehaviourObject
{
    List<ItemBox> m_ItemBoxs = new List<ItemBox>();

    public void Initialize()
    {
        ItemBox[] components = _transform.GetComponentsInChildren<ItemBox>();
        if (components != null && components.Length > 0)
        {
            this.m_ItemBoxs.AddRange(components);
        }
    }

    public void HideItemBox()
    {
        this.SetActive(false);
    }

    public void SetItemBoxShuffle()
    {
        Initialize();

        for (int i = 0; i < this.m_ItemBoxs.Count; i++)
        {
            // Entries that are null are skipped.
            if (this.m_ItemBoxs[i] == null)
                continue;

            this.m_ItemBoxs[i].InitSetting();
        }
    }
}
