/*
 * Three directions, Up, Down or Both, with Up as the default.
 */
namespace Pathfinding {
	public enum RayDirection {
		Up,
		Down,
		Both
	}
}
