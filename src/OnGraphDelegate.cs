/// <summary>
/// Callback signature that receives a single NavGraph and returns nothing.
/// </summary>
public delegate void OnGraphDelegate (Pathfinding.NavGraph graph);
