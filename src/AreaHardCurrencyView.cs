/*
 * Hard currency tab view; it adds nothing to the shared button list.
 */
using UnityEngine;

public class AreaHardCurrencyView : AreaCategoryView {
}
