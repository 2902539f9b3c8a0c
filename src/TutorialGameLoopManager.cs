
/// <summary>
/// Singleton whose loading-screen flag is set to true during Init, after base initialization.
/// </summary>
public class TutorialGameLoopManager : SingletonMonobehaviour<TutorialGameLoopManager>
{
    public bool LoadingScreenActive { get; set; }
    protected override void Init()
    {
        base.Init();
        LoadingScreenActive = true;
    }
}
