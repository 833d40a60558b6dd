namespace Pathfinding.Util {
	/** Interface for objects which need to reset properties when they are returned to a pool. */
	public interface IAstarPooledObject {
		/// <summary>
		/// Called when the object goes back into the pool, so a reused object carries no state from
		/// its previous use.
		/// </summary>
		void OnEnterPool();
	}
}
