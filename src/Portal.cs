/*
 * Serializable bundle of sprites, an animator controller and allowed quest difficulties describing
 * one portal's look.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Portal
{
    public List<QUEST_DIFFICULTY> validDifficulties;
	public Sprite				plate;
	public Sprite				ring;
	public Sprite 				smallComplete;
	public Sprite				glow;
    public RuntimeAnimatorController animationController;
}
