using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The pending champion of a matchmaking banner: while it is active, the image runs through the
/// champion sprites, each for _spriteDuration seconds. EventAnimationReady fires after each full
/// round.
/// </summary>
public class MM_ChampionAnimation : MonoBehaviour
{
    public event AnimationReady EventAnimationReady = delegate { };

    [SerializeField] private Image _image;
    [SerializeField] private List<Sprite> _championSprites = new List<Sprite>();
    [SerializeField] private float _spriteDuration;

    private void OnEnable()
    {
        StartCoroutine(Animate());
    }

    private IEnumerator Animate()
    {
        while (_championSprites.Count > 0)
        {
            foreach (Sprite sprite in _championSprites)
            {
                _image.sprite = sprite;
                yield return new WaitForSeconds(_spriteDuration);
            }
            EventAnimationReady();
        }
    }
}
