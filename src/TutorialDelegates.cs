/*
 * Callback signatures for tutorial flow; the monster and minion ones pass an integer id, and the
 * move ones pass two flags named movement and done.
 */
using UnityEngine;

public delegate void TutorialRegister();
public delegate void TutorialFinishedDelegate();
public delegate void TutorialSequenzReady();
public delegate void TutorialMonsterAnimationReady(int id);
public delegate void TutorialBanishMinionReady(int id);
public delegate void TutorialMinionMove(bool movement, bool done);
public delegate void TutorialChampionMove(bool movement, bool done);
