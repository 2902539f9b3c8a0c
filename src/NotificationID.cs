/// <summary>
/// Notification identifiers, with HOURLY_BOOST_READY at zero and three quest slots last.
/// </summary>
public enum NotificationID
{
    HOURLY_BOOST_READY,
    ENERGY_FULLY_CHARGED,
    NEW_SEASON,
    TUTORIAL_REWARD,
    QUEST_1,
    QUEST_2,
    QUEST_3
}
