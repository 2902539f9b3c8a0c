/*
 * Makes PreParticleCanvas a singleton MonoBehaviour with no behavior of its own.
 */
using UnityEngine;

public class PreParticleCanvas: SingletonMonobehaviour<PreParticleCanvas>
{
}
