using UnityEngine;

/** Determines if heuristic should be used and which heuristic to use */
public enum Heuristic {
	/// <summary>
	/// Manhattan sums axis distances, DiagonalManhattan allows diagonal steps, Euclidean uses
	/// straight-line distance, and None turns the heuristic off.
	/// </summary>
	Manhattan,
	DiagonalManhattan,
	Euclidean,
	None
}

/// <summary>
/// Gets the path and the current position and returns the target points.
/// </summary>
public delegate Vector3[] GetNextTargetDelegate (Pathfinding.Path p, Vector3 currentPosition);

public delegate void NodeDelegate (Pathfinding.GraphNode node);

public delegate void OnPathDelegate (Pathfinding.Path p);

public delegate void OnScanDelegate (AstarPath script);

public delegate void OnScanStatus (Pathfinding.Progress progress);

public delegate void OnVoidDelegate ();

/** Path Results for a normal path */
public enum PathCompleteState {
	/** The path has not completed calculation yet. */
	NotCalculated,
	
	/** An error occured during calculation */
	Error,
	
	/** The path was calculated and is succesfully completed */
	Complete,
	
	/** The path was calculated but not all nodes are reachable */
	Partial
}

/** Path Processing State. */
public enum PathState {
	/// <summary>
	/// The values name the stages a path passes through, from creation until it is returned.
	/// </summary>
	Created,
	
	PathQueue,
	
	Processing,
	
	ReturnQueue,
	
	Returned
}

/** Logging Mode.
 * Controls if path logging should be enabled.
 */ 
public enum PathLog {
	/** No logging. */
	None,
	
	/** Log some basic information of the path */
	Normal,
	
	/** Log a moderate amount of information from the path. Also includes information from the Normal setting. */
	Heavy,
	
	/** Log some in-game information of the path. */
	InGame,
	
	/** Only log information about the path if it has an error. */
	OnlyErrors,
}
