using UnityEngine;
using System.Collections.Generic;

namespace Pathfinding {
	/// <summary>
	/// Each overload returns true if the ray hit something.
	/// </summary>
	public interface IRaycastableGraph {
		/// <summary>
		/// The shortest form, with no hint node and no hit details.
		/// </summary>
		bool Linecast (Vector3 start, Vector3 end);
		
		/** Linecast on graph to see if it hits anything.
		  * \param start Point to start the ray from.
		  * \param end Point to end the ray in.
		  * \param hint Node that is close to start.
		  *
		  * \returns
		  * - true if the ray hit something
		  * - false if it did not
		  */
		bool Linecast (Vector3 start, Vector3 end, GraphNode hint);
		
		/** Linecast on graph to see if it hits anything.
		  * \param start Point to start the ray from.
		  * \param end Point to end the ray in.
		  * \param hint Node that is close to start.
		  * \param hit Will hold information about where and if the ray hit something.
		  *
		  * \returns
		  * - true if the ray hit something
		  * - false if it did not
		  */
		bool Linecast (Vector3 start, Vector3 end, GraphNode hint, out GraphHitInfo hit);
		
		/** Linecast on graph to see if it hits anything.
		  * \param start Point to start the ray from.
		  * \param end Point to end the ray in.
		  * \param hint Node that is close to start.
		  * \param hit Will hold information about where and if the ray hit something.
		  * \param trace If not null, all nodes which the ray passes through will be added to it.
		  *
		  * \returns
		  * - true if the ray hit something
		  * - false if it did not
		  */
		bool Linecast (Vector3 start, Vector3 end, GraphNode hint, out GraphHitInfo hit, List<GraphNode> trace);
	}
}
