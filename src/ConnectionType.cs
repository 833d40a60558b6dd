/// <summary>
/// Two kinds, Connection and ModifyNode, with Connection as default.
/// </summary>
public enum ConnectionType {
	Connection,
	ModifyNode
}
