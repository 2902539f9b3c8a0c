/*
 * Serializable wrapper around a list of TutorialAdvisorData entries; the list is null until it is
 * assigned.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public struct TutorialAdvisorDataList
{
    public List<TutorialAdvisorData> advisorData;    
}
