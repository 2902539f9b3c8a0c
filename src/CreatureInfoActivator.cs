/*
 * Opens the creature pop-up while a creature is held under the pointer and closes it on release.
 * Start takes the data from a Creature on this object or a parent, and SetData can supply it
 * instead. Update counts the hold time and opens the pop-up once per press.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CreatureInfoActivator : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

    float minPointerHoldDuration;
    float localHoldDuration;

    bool isHolding;

    ICreature creatureRPC;
    Creature creature;
    GameObject visualization;


    void Start()
    {
        creature = GetComponent<Creature>();
        if (creature == null)
        {
            creature = GetComponentInParent<Creature>();
        }
        if (creature != null)
        {
            creatureRPC = creature.creatureRPC;
            visualization = creature.visualization;
        }
    }

    public void SetData(ICreature creatureRPC, GameObject visualization)
    {
        this.creatureRPC = creatureRPC;
        this.visualization = visualization;
    }

    void Update()
    {
        if(isHolding)
        {
            localHoldDuration += Time.deltaTime;

            // With minPointerHoldDuration at 0, the pop-up opens on the first frame after a press.
            if(localHoldDuration >= minPointerHoldDuration)
            {
                isHolding = false;
                // The upper position is chosen when this object lies below CreatureManager on the
                // y axis.
                CreatureInfo.InitCreatureInfo(creatureRPC, (transform.position.y < CreatureManager.Instance.transform.position.y), visualization);
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isHolding = true;

        if (creature)
        {
            creature.CheckForSelectVisualization();
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isHolding = false;
        localHoldDuration = 0f;

        CreatureInfo.CleanupInfo();
    }

    void OnDestroy()
    {
        // localHoldDuration stays above 0 from the first held frame until release, so a press
        // still in progress when this object is destroyed closes its pop-up.
        if(localHoldDuration > 0f)
        {
            CreatureInfo.CleanupInfo();
        }
    }
}
