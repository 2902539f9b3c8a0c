/*
 * Dims or restores groups of UI elements during a duel. Each instance adds itself to a static list
 * on Awake and leaves it on destroy. On Awake it stores its graphic, or its unit's visualization
 * graphic, along with that graphic's starting color. ScreenDim(bool, List) calls OnScreenDim on
 * every registered instance, which dims to 30% brightness unless the unit's ID is in the list.
 * ScreenDim(DUELLUI, ...) first turns UI categories and exceptions into that ID list.
 * TutorialScreenDim instead decides per instance, using each dimmer's own uiType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScreenDimmer : MonoBehaviour
{
    private static List<ScreenDimmer> dimmer = new List<ScreenDimmer>();
    public DUELLUI uiType;
    private Graphic graphic;
    /// <summary>
    /// This is the color restored when undimming. It stays white unless Awake found a graphic.
    /// </summary>
    private Color defaultColor = Color.white;

    private void Awake()
    {
        dimmer.Add(this);

        graphic = GetComponent<Graphic>();
        if (graphic == null && GetComponent<GeneralUnit>() != null)
        {
            graphic = GetComponent<GeneralUnit>().visualization.GetComponent<Graphic>();
        }

        if (graphic != null)
        {
            defaultColor = graphic.color;
        }
    }

    private void OnDestroy()
    {
        dimmer.Remove(this);
    }

    public void OnScreenDim(bool defaultDim, List<int> idsToNotDim)
    {
        if (graphic == null)
        {
            return;
        }

        // A unit whose ID is in the list is never dimmed. This branch runs only when the ID is
        // present, so defaultDim always becomes false.
        if (GetComponent<GeneralUnit>() != null && idsToNotDim != null && idsToNotDim.Contains(GetComponent<GeneralUnit>().generalUnitID))
        {
            defaultDim = !idsToNotDim.Contains(GetComponent<GeneralUnit>().generalUnitID);
        }

        // Graphics with a custom material are tinted through the material's _Color, and the
        // default UI material through Graphic.color. For example, a default color of (1, 0.8, 0.5)
        // dims to (0.3, 0.24, 0.15) with alpha forced to 1.
        if (graphic.material.name != "Default UI Material")
        {
            graphic.material.SetColor("_Color", defaultDim ? new Color(defaultColor.r * 0.3f, defaultColor.g * 0.3f, defaultColor.b * 0.3f, 1) : defaultColor);
        }
        else
        {
            graphic.color = defaultDim ? new Color(defaultColor.r * 0.3f, defaultColor.g * 0.3f, defaultColor.b * 0.3f, 1) : defaultColor;
        }
    }

    public static void ScreenDim(bool defaultDim, List<int> idsToNotDim)
    {
        for (int i = 0; i < dimmer.Count; i++)
        {
            dimmer[i].OnScreenDim(defaultDim, idsToNotDim);
        }
    }

    public static void TutorialScreenDim(DUELLUI ui, bool dim = false, List<int> exceptions = null)
    {
        for (int i = 0; i < dimmer.Count; i++)
        {
            dimmer[i].LocalTutorialScreenDim(ui, dim, exceptions);
        }
    }

    private void LocalTutorialScreenDim(DUELLUI ui, bool dim = false, List<int> exceptions = null)
    {
        // Each matching exception inverts dim: once for a tutorial monster on the parent, and once
        // for a tutorial champion on this object. The result is inverted again when ui shares a
        // flag with uiType. So with dim true and no exceptions, elements of the requested type
        // stay lit and all others are dimmed.
        CombatTutorialMonster monster = transform.parent.GetComponent<CombatTutorialMonster>();
        if (monster != null && exceptions != null && exceptions.Contains(monster.ID))
        {
            dim = !dim;
        }

        CombatTutorialChampion champ = transform.GetComponent<CombatTutorialChampion>();
        if (champ != null && exceptions != null && exceptions.Contains(champ.ID))
        {
            dim = !dim;
        }

        OnScreenDim((ui & uiType) > 0 ? !dim : dim, exceptions);
    }


    public static void ScreenDim(DUELLUI ui, bool dim = false, List<int> exceptions = null)
    {
        // Collects the IDs that stay lit. For each category set in ui, all its units go in except
        // the exceptions; for each category not set, only the units listed in the exceptions go
        // in. An exception therefore reverses how its unit's category is treated.
        List<int> ids = new List<int>();

        if ((ui & DUELLUI.CHAMPION) > 0)
        {
            if (exceptions == null || !exceptions.Contains((int)DuelManager.init.p1.champion.GUID))
            {
                ids.Add((int)DuelManager.init.p1.champion.GUID);
            }
            if (exceptions == null || !exceptions.Contains((int)DuelManager.init.p2.champion.GUID))
            {
                ids.Add((int)DuelManager.init.p2.champion.GUID);
            }
        }
        else
        {
            if (exceptions != null && exceptions.Contains((int)DuelManager.init.p1.champion.GUID))
            {
                ids.Add((int)DuelManager.init.p1.champion.GUID);
            }
            if (exceptions != null && exceptions.Contains((int)DuelManager.init.p2.champion.GUID))
            {
                ids.Add((int)DuelManager.init.p2.champion.GUID);
            }
        }

        // Monsters are gathered from every monster pair of both players.
        if ((ui & DUELLUI.MONSTER) > 0)
        {
            for (int i = 0; i < DuelManager.init.p1.monsters.Count; i++)
            {
                RPC_Data_DS_MonsterPair item = DuelManager.init.p1.monsters[i];
                foreach (var v in item.Monsters)
                {
                    if (exceptions == null || !exceptions.Contains((int)v.GUID))
                    {
                        ids.Add((int)v.GUID);
                    }
                }
            }
            for (int i = 0; i < DuelManager.init.p2.monsters.Count; i++)
            {
                RPC_Data_DS_MonsterPair item = DuelManager.init.p2.monsters[i];
                foreach (var v in item.Monsters)
                {
                    if (exceptions == null || !exceptions.Contains((int)v.GUID))
                    {
                        ids.Add((int)v.GUID);
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < DuelManager.init.p1.monsters.Count; i++)
            {
                RPC_Data_DS_MonsterPair item = DuelManager.init.p1.monsters[i];
                foreach (var v in item.Monsters)
                {
                    if (exceptions != null && exceptions.Contains((int)v.GUID))
                    {
                        ids.Add((int)v.GUID);
                    }
                }
            }
            for (int i = 0; i < DuelManager.init.p2.monsters.Count; i++)
            {
                RPC_Data_DS_MonsterPair item = DuelManager.init.p2.monsters[i];
                foreach (var v in item.Monsters)
                {
                    if (exceptions != null && exceptions.Contains((int)v.GUID))
                    {
                        ids.Add((int)v.GUID);
                    }
                }
            }
        }

        if ((ui & DUELLUI.MINION) > 0)
        {
            for (int i = 0; i < DuelManager.init.p1.minions.Count; i++)
            {
                if (exceptions == null || !exceptions.Contains((int)DuelManager.init.p1.minions[i].GUID))
                {
                    ids.Add((int)DuelManager.init.p1.minions[i].GUID);
                }
            }
            for (int i = 0; i < DuelManager.init.p2.minions.Count; i++)
            {
                if (exceptions == null || !exceptions.Contains((int)DuelManager.init.p2.minions[i].GUID))
                {
                    ids.Add((int)DuelManager.init.p2.minions[i].GUID);
                }
            }
        }
        else
        {
            for (int i = 0; i < DuelManager.init.p1.minions.Count; i++)
            {
                if (exceptions != null && exceptions.Contains((int)DuelManager.init.p1.minions[i].GUID))
                {
                    ids.Add((int)DuelManager.init.p1.minions[i].GUID);
                }
            }
            for (int i = 0; i < DuelManager.init.p2.minions.Count; i++)
            {
                if (exceptions != null && exceptions.Contains((int)DuelManager.init.p2.minions[i].GUID))
                {
                    ids.Add((int)DuelManager.init.p2.minions[i].GUID);
                }
            }
        }

        // Resources use the fixed IDs 1 and 2 rather than unit GUIDs.
        if ((ui & DUELLUI.RESOURCES) > 0)
        {
            if (exceptions == null || !exceptions.Contains(1))
            {
                ids.Add(1);
            }
            if (exceptions == null || !exceptions.Contains(2))
            {
                ids.Add(2);
            }
        }
        else
        {
            if (exceptions != null && exceptions.Contains(1))
            {
                ids.Add(1);
            }
            if (exceptions != null && exceptions.Contains(2))
            {
                ids.Add(2);
            }
        }

        // With dim true, every registered element outside the list is dimmed; with dim false, all
        // are restored.
        ScreenDim(dim, ids);
    }
}
