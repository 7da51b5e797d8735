/*
 * Serializable record grouping NPC entries, a scene name and an open-world prefab.
 */
using UnityEngine;

[System.Serializable]
public class HouseInfo {

	public NPC[] npc;
	
	public string sceneName;

	public GameObject openWorldPrefab;
}
