using UnityEngine;

/// <summary>
/// The end-of-match result banner: shows the victory, defeat or draw art for the match result. A
/// surrender shows as a defeat.
/// </summary>
public class Result : MonoBehaviour
{
    [SerializeField]
    private GameObject _victory;
    [SerializeField]
    private GameObject _defeat;
    [SerializeField]
    private GameObject _draw;

    public MATCH_RESULT MatchResult
    {
        set
        {
            _victory.SetActive(value == MATCH_RESULT.WIN);
            _defeat.SetActive(value == MATCH_RESULT.LOSE || value == MATCH_RESULT.SURRENDER);
            _draw.SetActive(value == MATCH_RESULT.DRAW);
        }
    }
}
