/*
 * Puts a light prefab offset above each object whose name contains lightName, parented here so a
 * rebuild can clear the old ones.
 */
using UnityEngine;

public class LanternLightPlacer : MonoBehaviour {
	
	public GameObject lightPrefab;
	public Vector3 offset = new Vector3(0, 2, 0);
	public string lightName = "lamp";

	public void PlaceLights() {
		DeleteLights ();
		foreach (GameObject go in FindObjectsOfType (typeof(GameObject))) {
			if (go.name.Contains (lightName)) {
				GameObject p = (GameObject)Instantiate(lightPrefab, go.transform.position + offset, Quaternion.identity);
				p.transform.parent = transform;
			}
		}
	}

	public void DeleteLights() {
		while (transform.childCount > 0) {
			// Always takes child 0, because DestroyImmediate lowers childCount at once.
			DestroyImmediate (transform.GetChild (0).gameObject);
		}
	}

}
