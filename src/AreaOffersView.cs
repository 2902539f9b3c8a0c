using UnityEngine;

/// <summary>
/// Marks the offers view; it holds the button list.
/// </summary>
public class AreaOffersView : AreaCategoryView {
}
