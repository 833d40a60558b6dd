namespace Pathfinding {
	
	/** Modifies \link Pathfinding.Path paths \endlink after they have been calculated */
	public interface IPathModifier {
		
		/** Priority of the modifier, larger value will mean it gets executed later */
		int Priority {get;set;}
		
		/** The type of data needed for Apply.
		 * \see Pathfinding.ModifierData */
		ModifierData input {get;}
		
		/** The provided type of data when calling Apply.
		 * \see Pathfinding.ModifierData */
		ModifierData output {get;}
		
		/** Apply the modifier */
		void ApplyOriginal (Path p);
		
		/** Apply the modifier */
		void Apply (Path p, ModifierData source);
		
		void PreProcess (Path p);
	}
	
	/** Types of data that a path modifier can provide or require.
	 * \astarpro */
	[System.Flags]
	public enum ModifierData {
		/** All modifiers */
		All = ~0,
		/** Only modifiers providing the StrictNodePath type.
		 * Only fails if there are no modifiers which provide this data type.
		 */
		StrictNodePath = 1 << 0,
		
		/** May or may not provide nodes.
		 * This may succesfully return no nodes at all if there are no modifiers providing this data type, but there is one that provides StrictNodePaths */
		NodePath = 1 << 1,
		
		/** Either VectorPath or StrictVectorPath.
		 * This will ensure there is a vector path which is not empty. It will fail if the vectorpath is empty. */
		StrictVectorPath = 1 << 2,
		/// <summary>
		/// Like NodePath, but for vectors: a vector path may or may not be provided.
		/// </summary>
		VectorPath = 1 << 3,
		
		/** Original path before modifiers */
		Original = 1 << 4,
		
		/// <summary>
		/// Since All has every bit set, None is zero.
		/// </summary>
		None = ~All,
		/// <summary>
		/// Combines the strict and loose flags, so a mask test matches either kind of node data.
		/// </summary>
		Nodes = NodePath | StrictNodePath,
		/// <summary>
		/// Combines the strict and loose flags, so a mask test matches either kind of vector data.
		/// </summary>
		Vector = VectorPath | StrictVectorPath
	}
}
