using UnityEngine;

/** Number of threads used for pathfinding. */
public enum ThreadCount
{
	/// <summary>
	/// Negative values pick a thread count automatically; positive values are literal counts.
	/// </summary>
	AutomaticLowLoad = -1,
	AutomaticHighLoad = -2,
	None = 0,
	One = 1,
	Two = 2,
	Three = 3,
	Four = 4,
	Five = 5,
	Six = 6,
	Seven = 7,
	Eight = 8
}
