/// <summary>
/// A group of point-of-interest markers merged into one: PointsOfInterestManager keeps a list of
/// groups beside its markers (merging markers with the same "kind" within a range), and each
/// marker knows its group. A class, not an enum: it is held in a list and referenced per marker.
/// Nothing reads a group's content yet, so it declares none.
/// </summary>
public class PoIGroup
{
}
