using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the controller's champions one after another, each for _showDuration seconds. It appears
/// when a controller is set. The sprite of a champion has the id tier * 10 + color in
/// _championSprites, e.g. 12 for a blue champion of tier 1.
/// </summary>
public class CreatureSliderView : MonoBehaviour
{
    [SerializeField]
    private Image _champion;
    [SerializeField]
    private SpriteHolder _championSprites;
    [SerializeField]
    private float _showDuration = 2;

    private CreatureSliderController _controller;

    public CreatureSliderController Controller
    {
        set
        {
            _controller = value;
            gameObject.SetActive(true);
            StopAllCoroutines();
            StartCoroutine(Slide());
        }
    }

    private IEnumerator Slide()
    {
        while (true)
        {
            ChampionModel champion = _controller.Current;
            _champion.sprite = _championSprites.GetSpriteWithID(champion.Tier * 10 + (int)champion.Color);
            yield return new WaitForSeconds(_showDuration);
            _controller.Next();
        }
    }
}
