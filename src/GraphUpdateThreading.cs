using UnityEngine;

/** Where a graph update is run. */
public enum GraphUpdateThreading {
	/** Lock all threads, update graph and then unlock */
	UnityThread,
	
	/// <summary>
	/// SeparateAndUnityInit pairs with UpdateAreaInit: an init step runs on the Unity thread, and
	/// the rest runs on a separate thread.
	/// </summary>
	SeparateThread,
	
	SeparateAndUnityInit
}
