using UnityEngine;

/// <summary>
/// One advisor hint step; locaKey is a localisation key, not display text.
/// </summary>
[System.Serializable]
public struct TutorialAdvisorData
{
    public string locaKey;
    public bool tabToContinueActive;

    public Vector3 position;

    public bool cutOutTargetActive;

    /// <summary>
    /// This can to be set from code. It refs the circle imgage. No need to set it in insepctor because we have no logic getting the images with a specific id
    /// </summary>
    public RectTransform circleTransform;

    /// <summary>
    /// This can to be set from code. It refs the arrow image inside the circle image. No need to set it in insepctor because we have no logic getting the images with a specific id
    /// </summary>
    public TutorialArrow arrowRef;
   
    /// <summary>
    /// Circle highlight geometry; circleDimensions is a 2D size in UI space.
    /// </summary>
    public Vector3 circlePosition;
    public Vector2 circleDimensions;
    
    /// <summary>
    /// min and max are RectTransform anchors; changing them moves the advisor on every screen size.
    /// </summary>
    [Header("Anchors - DON'T TOUCH!!!")]
    public Vector2 min;
    public Vector2 max;

    public int monsterPositionIndex;
    public bool showArrow;
    public ARROW_LOCATION arrowLocation;  
}
