/*
 * Graphs that apply GraphUpdateObject changes and report which GraphUpdateThreading mode each
 * uses.
 */
namespace Pathfinding {
	public interface IUpdatableGraph {
		
		void UpdateArea (GraphUpdateObject o);
		
		void UpdateAreaInit (GraphUpdateObject o);
		
		GraphUpdateThreading CanUpdateAsync (GraphUpdateObject o);
	}
}
