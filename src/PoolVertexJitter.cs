/// <summary>
/// Subclass of VertexJitter that adds no members of its own.
/// </summary>
public class PoolVertexJitter : VertexJitter {

}
