/*
 * Passes SwitchTexture on to the CombatTutorialMonster found among its parents and plays the
 * uncover sound before it.
 */
using UnityEngine;

public class CombatEventForward : MonoBehaviour {
    public CombatTutorialMonster CTMonster;

	// Use this for initialization
    private void Start() {
        // Replaces any reference set in the inspector with the nearest parent's component.
        CTMonster = GetComponentInParent<CombatTutorialMonster>();
    }

    public void SwitchTexture() {
        AudioManager.PlayAudio(SFXFILES.DUELUNCOVERMONSTER);
        CTMonster.CTSwitchTextures();
    }
}
