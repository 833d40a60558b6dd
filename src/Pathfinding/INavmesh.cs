/*
 * Declares a node-enumeration contract plus two node callback types; the cancelable returns bool.
 */
namespace Pathfinding {
	public interface INavmesh {
		
		void GetNodes (GraphNodeDelegateCancelable del);
		
	}
	
	public delegate void GraphNodeDelegate (GraphNode node);
	public delegate bool GraphNodeDelegateCancelable (GraphNode node);
}
