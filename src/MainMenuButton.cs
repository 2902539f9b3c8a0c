/*
 * Animates the main menu toggle buttons and the menu bar that holds them. Each button registers
 * itself in a static dictionary keyed by its menu state. ActivateMainMenu uses that dictionary to
 * reach all toggles and, through the GAME button, the shared ToggleGroup whose clip slides the
 * menu in or out. Each button gives its Image its own material copy, so one button's
 * _EffectStrength highlight does not show on the others. All animations sample their clips by hand
 * each frame instead of playing them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MainMenuButton : MonoBehaviour
{
    /// <summary>
    /// The menu state this button stands for, and its key in mainMenuButtons.
    /// </summary>
    [SerializeField] MAINMENUSTATE mainMenuButton;
    public static Dictionary<MAINMENUSTATE, MainMenuButton> mainMenuButtons = new Dictionary<MAINMENUSTATE, MainMenuButton>();

    Image image;
    bool isActive;
    /// <summary>
    /// Shared by all buttons; the menu animation runs only when asked for a state different from
    /// this one.
    /// </summary>
    static bool isMenuActive = true;//before run act it as if is true
    /// <summary>
    /// Starts with an empty handler so raising the event needs no null check.
    /// </summary>
    public event MainMenuButtonActiveDelegate EventMainMenuButtonActive = (active) => { };
    /// <summary>
    /// Seconds for a button's activate or deactivate animation, whatever the clip's own length.
    /// </summary>
    [SerializeField] private float animationDuration = 0.5f;
    void Awake()
    {
        isMenuActive = true;
        image = GetComponent<Image>();
        // A copy, so per-button SetFloat calls don't change the shared material; OnDestroy
        // destroys this copy.
        image.material = new Material(image.material);
        // Add throws if two buttons share a state, so each state can have only one live button;
        // OnDestroy removes the entry.
        mainMenuButtons.Add(mainMenuButton, this);
    }

    public void OnMainMenuButtonActive()
    {
        // Done only when the toggle is off, so an already active button is not clicked again.
        if (!GetComponent<Toggle>().isOn)
        {
            ExecuteEvents.Execute(gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);//Trigger pointCLickHAnlder to trigger the changeState of the page

            GetComponent<Toggle>().isOn = true;
        }
    }

    public void ActivateMainMenuToggle(bool active)
    {
        StartCoroutine(AnimateActiveButton(active));

        // The state changes only when activating a button whose state is not current, so
        // re-activating the current page causes no switch.
        if (BaseManager<MAINMENUSTATE>.activeState != mainMenuButton && active)
        {
            BaseManager<MAINMENUSTATE>.ChangeStateTo(mainMenuButton);
        }

        EventMainMenuButtonActive(active);
    }

    public static void ActivateMainMenu(bool active)
    {
        MainMenuButton target;
        // Nothing happens until the GAME button has registered, because its parent ToggleGroup
        // holds the menu animation.
        if (mainMenuButtons.TryGetValue(MAINMENUSTATE.GAME, out target))
        {
            foreach (var key in mainMenuButtons)
            {
                key.Value.GetComponent<Toggle>().interactable = active;
            }
            // A static method has no MonoBehaviour of its own, so the coroutine runs on the
            // BaseManager singleton.
            SingletonMonobehaviour<BaseManager<MAINMENUSTATE>>.Instance.StartCoroutine(ActivateMainMenuAnimation(active, target.GetComponentInParent<ToggleGroup>()));
        }

    }
    static IEnumerator ActivateMainMenuAnimation(bool active, ToggleGroup mainMenuHolder)
    {
        // Skipped if the menu is already in the requested state; the flag is set before animating,
        // so a repeat call during the animation is skipped too.
        if (Application.isPlaying && active != isMenuActive)
        {


            // Only half the clip is used: showing plays it backward from the midpoint to 0, and
            // hiding plays it forward from 0 to the midpoint.
            var animationDuration = mainMenuHolder.GetComponent<Animation>().clip.length * 0.5f;
            isMenuActive = active;
            if (active)
            {
                var localTime = animationDuration;

                while (localTime >= 0)
                {
                    // The second argument is clip time in seconds. With a 1 s clip, localTime runs
                    // from 0.5 s down to 0.
                    mainMenuHolder.GetComponent<Animation>().clip.SampleAnimation(mainMenuHolder.gameObject, localTime);
                    localTime -= Time.deltaTime;
                    yield return new WaitForEndOfFrame();
                }
                // The final sample lands exactly on the end pose, since the frame steps rarely hit
                // it.
                mainMenuHolder.GetComponent<Animation>().clip.SampleAnimation(mainMenuHolder.gameObject, 0);

            }
            else if (Application.isPlaying)
            {
                var localTime = 0f;

                while (localTime < animationDuration)
                {
                    mainMenuHolder.GetComponent<Animation>().clip.SampleAnimation(mainMenuHolder.gameObject, localTime);
                    localTime += Time.deltaTime;
                    yield return new WaitForEndOfFrame();
                }
                mainMenuHolder.GetComponent<Animation>().clip.SampleAnimation(mainMenuHolder.gameObject, animationDuration);
            }
        }
    }

    IEnumerator AnimateActiveButton(bool start)
    {
        // Does nothing if the button is already in the requested state.
        if (isActive != start)
        {
            isActive = start;
            if (start)
            {
                // Moves the button to the last sibling so it draws above the others while
                // animating.
                transform.SetSiblingIndex(transform.parent.childCount - 1);
                var localTime = 0f;
                while (localTime < animationDuration)
                {
                    // Maps elapsed time onto the whole clip: with a 0.5 s duration and a 2 s clip,
                    // at 0.25 s it samples 1 s and sets strength 0.5.
                    GetComponent<Animation>().clip.SampleAnimation(gameObject, (localTime / animationDuration) * GetComponent<Animation>().clip.length);
                    image.material.SetFloat("_EffectStrength", localTime / animationDuration);

                    localTime += Time.deltaTime;
                    yield return new WaitForEndOfFrame();
                }
                GetComponent<Animation>().clip.SampleAnimation(gameObject, 1 * GetComponent<Animation>().clip.length);
                image.material.SetFloat("_EffectStrength", 1);
            }
            else
            {
                transform.SetSiblingIndex(transform.parent.childCount - 1);
                var localTime = animationDuration;
                // Runs backward from full to zero; the samples after the loop pin clip time 0 and
                // strength 0.
                while (localTime >= 0)
                {
                    GetComponent<Animation>().clip.SampleAnimation(gameObject, (localTime / animationDuration) * GetComponent<Animation>().clip.length);

                    image.material.SetFloat("_EffectStrength", localTime / animationDuration);

                    localTime -= Time.deltaTime;
                    yield return new WaitForEndOfFrame();
                }
                GetComponent<Animation>().clip.SampleAnimation(gameObject, 0 * GetComponent<Animation>().clip.length);
                image.material.SetFloat("_EffectStrength", 0);
            }
        }
    }

    void OnDestroy()
    {
        mainMenuButtons.Remove(mainMenuButton);
        // Frees the material copied in Awake.
        Destroy(image.material);
    }
}
