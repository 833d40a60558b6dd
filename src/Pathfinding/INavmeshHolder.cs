namespace Pathfinding {
	/// <summary>
	/// Callers go through these methods instead of reading the vertex array, because stored indices
	/// may be compressed.
	/// </summary>
	public interface INavmeshHolder {
		/** Returns the position of vertex i.
		 * This is used instead of a direct array lookup in the vertices array to enable compression,
		 * and application of transformations, to the returned positions.
		 */
		Int3 GetVertex (int i);
		
		/** Returns the index of vertex i.
		 * This is used to enable compression of #GetVertex.
		 */
		int GetVertexArrayIndex (int index);
		
		/** Returns tile x and z coordinates for tile number \a tileIndex.
		 * The returned value is the X and Z coordinate of the tile in the grid, the first tile always has (0,0) but the
		 * second one could have (0,1) or (1,0)
		 */
		void GetTileCoordinates (int tileIndex, out int x, out int z);
	}
}
