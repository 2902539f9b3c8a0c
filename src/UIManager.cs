/// <summary>
/// Delegate signatures for UI events: main menu navigation, level-ups with XP data and a reward
/// list, XP updates, level-up disabling, drag positions, button activity and inbox item deletion.
/// </summary>
public delegate void OnMainMenuButton(MAINMENUSTATE target);
public delegate void OnLevelUp(RPC_DATA_XP xpData, System.Collections.Generic.List<RewardItem> rewards);
public delegate void OnXpUpdate(RPC_DATA_XP xpData);
public delegate void OnLevelUpDisable();
public delegate void OnDragDelegate(UnityEngine.Vector3 position);
public delegate void OnEndDragDelegate(UnityEngine.Vector3 position);
public delegate void MainMenuButtonActiveDelegate(bool active);
public delegate void OnInboxItemDeleted();
