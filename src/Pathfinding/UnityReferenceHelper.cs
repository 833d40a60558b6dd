using Pathfinding.Util;	
using UnityEngine;

/** Helper for adding references to pathfinding data from the editor.
  * See export/demo project for info on how to use this */
namespace Pathfinding {
	[ExecuteInEditMode]
	public class UnityReferenceHelper : MonoBehaviour {
			
		[HideInInspector]
		[SerializeField]
		private string guid;
	
		public string GetGUID () {
			return guid;
		}
				
		public void Awake () {
			Reset ();
		}
		
		/// <summary>
		/// Keeps guid unique among loaded helpers: an empty guid is filled in.
		/// </summary>
		public void Reset () {
			if (guid == null || guid == string.Empty) {
				guid = Pathfinding.Util.Guid.NewGuid().ToString();
				Debug.Log ("Created new GUID - "+guid);
			} else {
				// Another helper carrying the same guid forces a new one here; one match is
				// enough.
				UnityReferenceHelper[] urhs = FindObjectsOfType (typeof(UnityReferenceHelper)) as UnityReferenceHelper[];
				foreach (UnityReferenceHelper urh in urhs) {
					if (urh != this && guid == urh.guid) {
						guid = Pathfinding.Util.Guid.NewGuid().ToString();
						Debug.Log ("Created new GUID - "+guid);
						break;
					}
				}
			}
		}
		
	}
}
