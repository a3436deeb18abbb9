// Which content the empire map shows.
public enum MapType {
    /// <summary>
    /// BaseMap and WorldMap make MapManager activate nothing.
    /// </summary>
    BaseMap,
    SelectBase,
    WorldMap,
    WorkProgress
}
