using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shares copies of materials: objects of one kind that ask for the same name get the same copy,
/// so e.g. all pickups with the same tint use one material.
/// </summary>
public class MaterialManager : Singleton<MaterialManager>
{
    Dictionary<CommonDefine.ObjectTypes, Dictionary<string, Material>> m_dicMaterials = new Dictionary<CommonDefine.ObjectTypes, Dictionary<string, Material>>();

    /// <summary>
    /// The copy of source kept under type and name; made from source on the first request, or again
    /// if the kept one has been destroyed.
    /// </summary>
    public Material GetMaterial(CommonDefine.ObjectTypes type, string name, Material source)
    {
        Dictionary<string, Material> dicMaterial;
        if (!m_dicMaterials.TryGetValue(type, out dicMaterial))
        {
            dicMaterial = new Dictionary<string, Material>();
            m_dicMaterials.Add(type, dicMaterial);
        }

        Material material;
        if (dicMaterial.TryGetValue(name, out material) && material != null)
        {
            return material;
        }

        material = new Material(source);
        material.name = name;
        dicMaterial[name] = material;
        return material;
    }
}
