/*
 * Serializable pair of curves for a particle's X and Y position.
 */
using UnityEngine;

[System.Serializable]
public class ParticleAnimationValues
{
	public AnimationCurve particleXPosition;
	public AnimationCurve particleYPosition;
}
