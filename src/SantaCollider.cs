/*
 * A component with empty Start and Update methods and no state.
 */
using UnityEngine;

public class SantaCollider : MonoBehaviour
{
	void Start () {
	
	}
	void Update () {
	}
}
