/// <summary>
/// Callback that receives the previous and the current page names on a page change.
/// </summary>
public delegate void PageChangeDelegate(string previousPage, string currentPage);
