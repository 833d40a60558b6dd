/*
 * In edit mode, setting createNow rebuilds the children once: it resets the flag, destroys every
 * existing child, then places one collider prefab per terrain tree under this object.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TreeColliderPlacer : MonoBehaviour {

	public Terrain 		terrain;
	public GameObject 	colliderPrefab;
	public Vector3		offset;
	public float 		terrainWidth;
	public float 		terrainHeight;
	public bool			createNow;

	private void Update () {
		if(createNow) {
			createNow = false;
			while(transform.childCount > 0) {
				Transform child = transform.GetChild(0);
				child.parent = null;
				DestroyImmediate(child.gameObject);
			}
			foreach(TreeInstance t in terrain.terrainData.treeInstances) {
				Vector3 pos = t.position;
				// Tree positions are normalised 0 to 1; x 0.5 with terrainWidth 200 becomes 100
				// before offset.
				pos.x *= terrainWidth;
				pos.y *= terrain.terrainData.heightmapScale.y;
				pos.z *= terrainHeight;
				pos += offset;
				GameObject obj = (GameObject)Instantiate(colliderPrefab, pos, Quaternion.identity);
				obj.transform.parent = transform;
				obj.transform.position = pos;
				Debug.Log(t.widthScale);
				Debug.Log(pos);
			}
		}
	}
}
