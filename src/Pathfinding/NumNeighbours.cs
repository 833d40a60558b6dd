/*
 * Two choices, Four or Eight, with Four as the default value.
 */
namespace Pathfinding {
	public enum NumNeighbours {
		Four,
		Eight
	}
}
