/*
 * Plays particle effects for duel abilities from a shared queue. Prefabs are loaded from Resources
 * by LoadDuelParticle and looked up by name in getAbilityEffect. Visualization messages and
 * AbilityStatusManager append to abilityVisualizations. UpdateVisualizations takes the front item
 * once per frame and runs ExecuteEffect, which spawns the effect at the first target, plays a
 * sound and may shake the screen. AnimateParticle then moves the effect between the first two
 * targets along a curve.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DuelAbilityManager : SingletonMonobehaviour<DuelAbilityManager>
{
	public AnimationCurve defaultParticleMovement;
	/// <summary>
	/// Fallback durations indexed by effect id; an id must be in range whenever the spawned
	/// particle has no DuelParticleBehaviour.
	/// </summary>
	public List<float> defaultParticleTime = new List<float>();

	private static List<GameObject> abilityEffects = new List<GameObject>();
	/// <summary>
	/// First-in, first-out queue of pending effects; public static so other managers can add to it.
	/// </summary>
	public static List<RPC_DS_Action_Ability> abilityVisualizations = new List<RPC_DS_Action_Ability>();

	protected override void Init()
	{
		DuelManager.GetActionEvent<RPC_DS_Action_Ability>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_VISULIZE_ABILITY).ActionEvent += OnVisualizeAbility;
		StartCoroutine(UpdateVisualizations());
	}

	protected override void CleanUp()
	{
		DuelManager.GetActionEvent<RPC_DS_Action_Ability>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_VISULIZE_ABILITY).ActionEvent -= OnVisualizeAbility;
		abilityVisualizations.Clear();
		StopCoroutine(UpdateVisualizations());
	}

	public static System.Collections.IEnumerator LoadDuelParticle()
	{
		GameObject[] objects = Resources.LoadAll<GameObject>("DuelParticle");
		yield return null;
		if (objects != null)
		{
			abilityEffects.Clear();
			abilityEffects.AddRange(objects);
		}
	}

	public void OnVisualizeAbility(RPC_DS_Action_Ability rpc)
	{
		abilityVisualizations.Add(rpc);
	}

	System.Collections.IEnumerator UpdateVisualizations()
	{
		while (true)
		{
			if (abilityVisualizations.Count > 0)
			{
				// Effect ids 0 and 1 are dequeued without playing anything.
				if ((int)abilityVisualizations[0].effectId > 1)
				{
					// Effects that allow multiples are started and the queue moves on next frame;
					// all others block the queue until their animation ends.
					if (abilityVisualizations[0].allowMultipleEffects)
					{
						StartCoroutine(ExecuteEffect(abilityVisualizations[0]));
					}
					else
					{
						yield return StartCoroutine(ExecuteEffect(abilityVisualizations[0]));
					}
				}
				// Checked again because the list may have been emptied, for example by CleanUp,
				// while an effect was awaited.
				if (abilityVisualizations.Count > 0)
				{
					abilityVisualizations.RemoveAt(0);
				}
			}
			yield return new WaitForEndOfFrame();
		}
	}

	System.Collections.IEnumerator ExecuteEffect(RPC_DS_Action_Ability rpc)
	{
		// Without a unit for the first target nothing is spawned.
		GeneralUnit parent = GeneralUnit.GetGeneralUnit(rpc.targets[0], false);
		if (parent == null)
		{
			yield break;
		}

		GameObject tmp = Instantiate(getAbilityEffect((uint)rpc.effectId));
		tmp.transform.SetParent(transform);
		tmp.transform.position = parent.visualization.transform.position;
		tmp.transform.localScale = Vector3.one;

		switch (rpc.effectId)
		{
			case DUEL_PARTICEL_EFFECT.PARTICLE_PEEK_1_HIT:
				AudioManager.PlayAudio(SFXFILES.DUELABILITYPEEK, false);
				break;
			case DUEL_PARTICEL_EFFECT.PARTICLE_DOT_1_HIT:
				AudioManager.PlayAudio(SFXFILES.DUELABILITYDOT, false);
				break;
			case DUEL_PARTICEL_EFFECT.PARTICLE_HOT_1_HIT:
				AudioManager.PlayAudio(SFXFILES.DUELABILITYHOT, false);
				break;
		}

		if (rpc.screenShake)
		{
			StartCoroutine(ActivateScreenShake());
		}

		yield return StartCoroutine(AnimateParticle(tmp, rpc, (int)rpc.effectId));
	}

	private System.Collections.IEnumerator ActivateScreenShake()
	{
		yield return new WaitForSeconds(0.3f);
		ScreenShaker.ScreenShake(1);
	}

	public System.Collections.IEnumerator AnimateParticle(GameObject particle, RPC_DS_Action_Ability rpc, int id)
	{
		float duration = defaultParticleTime[id];
		AnimationCurve movement = defaultParticleMovement;
		if (particle.GetComponent<DuelParticleBehaviour>() != null)
		{
			movement = particle.GetComponent<DuelParticleBehaviour>().movement;
			duration = particle.GetComponent<DuelParticleBehaviour>().time;
		}
		float t = 0.0f;
		while (true)
		{
			// Example: a duration of 0.5 s with 0.02 s frames adds 0.04 per frame and reaches 1 on
			// the 25th frame. A non-positive duration jumps straight to 1.
			t = duration > 0 ? Mathf.Clamp01(t + Time.deltaTime / duration) : 1f;
			if (movement != null)
			{
				// Both unit positions are read again each frame, so the particle follows moving
				// units; this needs a second target.
				particle.transform.position = Vector3.Lerp(GeneralUnit.GetGeneralUnit(rpc.targets[0]).visualization.transform.position, GeneralUnit.GetGeneralUnit(rpc.targets[1]).visualization.transform.position, movement.Evaluate(t));
				// Keeps the particle at local z -10 after the lerp.
				particle.transform.localPosition = new Vector3(particle.transform.localPosition.x, particle.transform.localPosition.y, -10f);
			}
			if (t < 1f)
			{
				yield return new WaitForEndOfFrame();
			}
			else
			{
				break;
			}
		}

		// The particle is destroyed only if it has no system or its system has already finished,
		// so long-lived systems stay in the scene.
		ParticleSystem system = particle.GetComponentInChildren<ParticleSystem>();
		if (system == null || !system.IsAlive())
		{
			Destroy(particle);
		}
	}

	/// <summary>
	/// Lookup order: the icon variant when isIcon is set, then the normal name, then
	/// DefaultParticle, and as a last resort a new cube primitive.
	/// </summary>
	public GameObject getAbilityEffect(uint effectID, bool isIcon = false)
	{
		if (isIcon)
		{
			for (int i = 0; i < abilityEffects.Count; i++)
			{
				if (abilityEffects[i].name == "DuelParticle_Ability_Icon_" + effectID)
				{
					return abilityEffects[i];
				}
			}
		}
		//NORMAL
		for (int i = 0; i < abilityEffects.Count; i++)
		{
			if (abilityEffects[i].name == "DuelParticle_Ability_" + effectID)
			{
				return abilityEffects[i];
			}
		}
		for (int i = 0; i < abilityEffects.Count; i++)
		{
			if (abilityEffects[i].name == "DefaultParticle")
			{
				return abilityEffects[i];
			}
		}
		return GameObject.CreatePrimitive(PrimitiveType.Cube);
	}
}
