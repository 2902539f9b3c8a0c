/*
 * Reports whether a UI raycast at a screen position hits this object itself; hits on its children
 * do not count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class CreatureActivator : SingletonMonobehaviour<CreatureActivator>
{
    public bool Check(Vector3 mousePos)
    {
        PointerEventData data = new PointerEventData(EventSystem.current);
        data.position = mousePos;
        List<RaycastResult> results = new List<RaycastResult>();
        // RaycastAll collects hits from every active raycaster into results.
        EventSystem.current.RaycastAll(data, results);
        foreach (RaycastResult res in results)
        {
            if (res.gameObject == gameObject)
            {
                return true;
            }
        }
        return false;
    }
}
