/*
 * Joins two localized texts and splits the result into segments of at least CharactersPerSegment
 * characters, each ending at a newline. Each segment becomes a copy of a Text prototype, and the
 * copies are stacked down the parent. At first only the first segment is built. OnShowMore builds
 * all of them, then resizes the parent and this object and rebuilds the support page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PrivacyPolicyView : MonoBehaviour
{
    private const int CharactersPerSegment = 1000;

    [SerializeField]
    private string _localizationKey;

    [SerializeField]
    private string _localizationKey2;

    [SerializeField]
    private RectTransform _textParent;

    [SerializeField]
    private Text _textPrototype;

    private List<GameObject> _textSegments = new List<GameObject>();

    void Awake()
    {
        CreateText(false);
    }

    private void CreateText(bool showAll)
    {
        string fullText = Localization.Get(_localizationKey);
        fullText += Localization.Get(_localizationKey2);

        List<string> textSegments = new List<string>();

        for (int i = 0; i < fullText.Length;)
        {
            string subText = null;

            // Each segment runs to the first newline at or after 1000 characters past i. With 2500
            // characters and a newline at 1040, the first segment covers indices 0 to 1040, which
            // is 1041 characters.
            int nwl = Mathf.Min(i + CharactersPerSegment, fullText.Length - 1);
            nwl = fullText.IndexOf('\n', nwl);

            if (nwl == -1)
            {
                // If there is no later newline, the segment runs to the end of the text. An empty
                // text skips the loop entirely and builds no segments.
                nwl = fullText.Length - 1;
            }

            //include the newline
            ++nwl;

            subText = fullText.Substring(i, (nwl - i));
            textSegments.Add(subText);

            // Unless showAll is set, only the first segment is kept.
            if (textSegments.Count == 1 && !showAll)
            {
                break;
            }

            i = nwl;
        }

        float yOffsetMin = 0;
        foreach (string displayText in textSegments)
        {
            GameObject segment = Instantiate(_textPrototype.gameObject, _textParent);
            _textSegments.Add(segment);

            RectTransform rectTransform = (RectTransform) segment.transform;

            Text text = segment.GetComponent<Text>();
            text.text = displayText;

            // Moving each segment's top edge down by the summed preferred heights of the segments
            // above it stacks them without overlap.
            rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, -yOffsetMin);

            yOffsetMin += text.preferredHeight;
        }

        // The parent's height is the total text height plus a 25-unit margin, and this object gets
        // the same height at a width of 1280.
        _textParent.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 0f, yOffsetMin + 25f);

        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(1280f, yOffsetMin + 25f);
        SingletonMonobehaviour<SupportPage>.Instance.Rebuild();
    }

    public void OnShowMore()
    {
        CreateText(true);
    }
}
