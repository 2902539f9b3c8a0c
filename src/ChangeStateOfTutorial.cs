/// <summary>
/// Callback receiving one TUTORIAL_STATE value and returning nothing.
/// </summary>
public delegate void ChangeStateOfTutorial(TUTORIAL_STATE state);
