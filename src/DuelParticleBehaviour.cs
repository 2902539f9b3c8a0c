using UnityEngine;

/// <summary>
/// Sits on a duel ability effect prefab to give it its own flight: DuelAbilityManager moves the
/// effect from the first target to the second along movement over time seconds, instead of the
/// default curve and the default time for the effect id.
/// </summary>
public class DuelParticleBehaviour : MonoBehaviour
{
    public AnimationCurve movement;
    public float time;
}
