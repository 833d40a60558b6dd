// Small working replacement for the A* pathfinding library the scripts were written for: AstarPath holds a
// grid graph scanned once for obstacles, Seeker finds paths over it with A* (eight neighbours).
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding {
	public class GraphNode {
		public Vector3 position;
		public bool walkable;
		public int x, z;
	}

	public class Path {
		public List<Vector3> vectorPath = new List<Vector3>();
		public bool error;
		/// <summary>The next path in a LockFreeStack.</summary>
		public Path next;
	}

	/// <summary>Named by the library's delegates and interfaces; nothing of them is called.</summary>
	public class NavGraph { }
	public struct Progress { }
	public struct Int3 { }
	public struct GraphHitInfo { }
	public class GraphUpdateObject { }

	/// <summary>Finds paths over the scene's graph and hands each to pathCallback.</summary>
	public class Seeker : MonoBehaviour {
		public OnPathDelegate pathCallback;

		/// <summary>
		/// A* from the walkable node nearest start to the one nearest end; the path runs from start through
		/// the nodes between to end, or has error set where no route or no graph exists.
		/// </summary>
		public Path StartPath (Vector3 start, Vector3 end) {
			Path p = new Path();
			AstarPath graph = AstarPath.active;
			GraphNode from = graph == null ? null : graph.Nearest(start), to = graph == null ? null : graph.Nearest(end);
			var cameFrom = new Dictionary<GraphNode, GraphNode>();
			var cost = new Dictionary<GraphNode, float>();
			var estimate = new Dictionary<GraphNode, float>();
			var open = new List<GraphNode>();
			if (from != null && to != null) {
				cost[from] = 0;
				estimate[from] = Vector3.Distance(from.position, to.position);
				open.Add(from);
			}
			while (open.Count > 0) {
				GraphNode n = open[0];
				foreach (GraphNode o in open) if (estimate[o] < estimate[n]) n = o;
				if (n == to) break;
				open.Remove(n);
				foreach (GraphNode m in graph.Neighbours(n)) {
					float c = cost[n] + Vector3.Distance(n.position, m.position);
					float old;
					if (cost.TryGetValue(m, out old) && old <= c) continue;
					cost[m] = c;
					estimate[m] = c + Vector3.Distance(m.position, to.position);
					cameFrom[m] = n;
					if (!open.Contains(m)) open.Add(m);
				}
			}
			if (open.Count == 0) {
				p.error = true;
			} else {
				p.vectorPath.Add(end);
				for (GraphNode n = to; cameFrom.ContainsKey(n) && cameFrom[n] != from; n = cameFrom[n]) p.vectorPath.Insert(0, cameFrom[n].position);
				p.vectorPath.Insert(0, start);
			}
			if (pathCallback != null) pathCallback(p);
			return p;
		}
	}
}

/// <summary>The scene's grid graph: width by depth nodes of nodeSize round center, unwalkable where an obstacle collider covers them.</summary>
public class AstarPath : MonoBehaviour {
	public static AstarPath active;

	public int width = 20;
	public int depth = 20;
	public float nodeSize = 1f;
	public Vector3 center;
	public LayerMask obstacleMask;

	private Pathfinding.GraphNode[,] _nodes;

	private void Awake () {
		active = this;
	}

	private void Start () {
		Scan();
	}

	/// <summary>Lays the nodes out and marks each one an obstacle covers as unwalkable.</summary>
	public void Scan () {
		_nodes = new Pathfinding.GraphNode[width, depth];
		for (int x = 0; x < width; x++) {
			for (int z = 0; z < depth; z++) {
				Vector3 p = center + new Vector3((x + 0.5f - width / 2f) * nodeSize, 0, (z + 0.5f - depth / 2f) * nodeSize);
				bool free = true;
				foreach (Collider c in Physics.Colliders(obstacleMask)) {
					if (Utility.OnlyYRotation(c.transform.position - p).magnitude < c.radius) free = false;
				}
				_nodes[x, z] = new Pathfinding.GraphNode { position = p, walkable = free, x = x, z = z };
			}
		}
	}

	internal Pathfinding.GraphNode Nearest (Vector3 position) {
		Pathfinding.GraphNode best = null;
		if (_nodes == null) return null;
		foreach (Pathfinding.GraphNode n in _nodes) {
			if (n.walkable && (best == null || Vector3.Distance(n.position, position) < Vector3.Distance(best.position, position))) best = n;
		}
		return best;
	}

	internal IEnumerable<Pathfinding.GraphNode> Neighbours (Pathfinding.GraphNode n) {
		for (int dx = -1; dx <= 1; dx++) {
			for (int dz = -1; dz <= 1; dz++) {
				int x = n.x + dx, z = n.z + dz;
				if ((dx != 0 || dz != 0) && x >= 0 && z >= 0 && x < width && z < depth && _nodes[x, z].walkable) yield return _nodes[x, z];
			}
		}
	}
}

namespace Pathfinding.Util {
	/// <summary>A new unique identifier; the framework's Guid does the work.</summary>
	public static class Guid {
		public static System.Guid NewGuid () { return System.Guid.NewGuid(); }
	}
}
