/*
 * Component whose serialized fields hold game objects, attached objects and script text.
 */
using UnityEngine;

public class AssetBundleEtcData : MonoBehaviour
{
    public GameObject[] objLists;
    public string		ScriptData;
    public Object[]		objAttached;

	public AssetBundleEtcData()
	{}
}
