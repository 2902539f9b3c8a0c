/// <summary>
/// Basic interface for every identifiable Gameobject in the Game (for placeables and spawnable mainly)
/// </summary>
public interface IIdentifiable
{
    /// <summary>
    /// The interface only requires a getter; it does not say how ID is assigned.
    /// </summary>
    int ID { get; }
}
