/*
 * Drives the player's champion card in the combat tutorial. It fills a per-instance material with
 * the creature's texture and makes the card draggable. When a drag ends over the area accepted by
 * CreatureActivator, it tells CombatTutorialManager and animates the card to the world origin
 * before sliding it back. The static EventTutorialChampionMove reports drag progress as (dragging,
 * played). Setting maxHealth resets health, the bar and the text. AddDamage and AddHealth clamp
 * the value, play effects and start HealthCalculator, which animates the life bar and shows the
 * damage or heal pop-up.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CombatTutorialChampion : CombatTutorialCreature {
    /// <summary>
    /// -1 means no earlier life value exists yet. The maxHealth setter overwrites it, and
    /// HealthCalculator compares against it to find the start of the bar and the change.
    /// </summary>
    int _oldPlayerLife = -1;

    /// <summary>
    /// Starts with an empty handler, so it can be raised without a null check even when nothing
    /// subscribes.
    /// </summary>
    public static event TutorialChampionMove EventTutorialChampionMove = (value, done) => { };

    public float lifeBarDivisor;

    [SerializeField]
    private Graphic _visualization;

    public int ID;

    public Animation animations;

    public GameObject HitEffect;
    public GameObject HealthEffect;
    private int _maxHealth;
    private int _currentHealth;
    public GameObject HealthUI;

    public GameObject Hand;
    public Image LifeBar;

    [SerializeField]
    private GameObject _skillIcon;

    [SerializeField]
    private GameObject _damageVisualization;
    [SerializeField]
    private Text _damageText;

    [SerializeField]
    private GameObject _healVisualization;
    [SerializeField]
    private Text _healText;

    public GameObject SelectionFrame;

    public Text lifeText;

    [SerializeField]
    AnimationCurve _playAnimCurve;

    public bool used;

    public GameObject skillIcon {
        get { return _skillIcon; }
    }

    public void Init() {
        // Copies the shared material, so the shader values set below affect only this card and not
        // other users of the same asset.
        _visualization.material = new Material(_visualization.material);
        if (data.texture != null) {
            // These shader values are set only when the creature data has a texture; otherwise the
            // copied material keeps its values.
            _visualization.material.SetFloat("_EffectMonsterStrength", 1);
            _visualization.material.SetTexture("_MonsterTex", data.texture);
            _visualization.material.SetFloat("_MonsterWidthMultiplier", 1.3195876F);
            _visualization.material.SetFloat("_MonsterHeightMultiplier", 1.1583711F);
        }

        if (data.coloredBackground != null)
            _visualization.material.SetTexture("_Background", data.coloredBackground);
    }

    public override GameObject visualization {
        get {
            return _visualization.gameObject;
        }
    }

    /// <summary>
    /// Adding a DragHandler is what makes the card draggable. The null check stops a second handler
    /// and duplicate subscriptions when enabling twice. Disabling unsubscribes before destroying
    /// the handler. The selection frame follows the same on/off state.
    /// </summary>
    public void enableDragging(bool enable) {
        if (enable) {
            if (visualization.GetComponent<DragHandler>() == null) {
                visualization.AddComponent<DragHandler>().OnEndDragEvent += CheckForSuccessfulDragEnd;
                visualization.GetComponent<DragHandler>().OnDragEvent += CheckForSuccessfulDrag;
                SelectionFrame.SetActive(true);
            }

        } else if (visualization.GetComponent<DragHandler>() != null) {
            visualization.GetComponent<DragHandler>().OnDragEvent -= CheckForSuccessfulDrag;
            visualization.GetComponent<DragHandler>().OnEndDragEvent -= CheckForSuccessfulDragEnd;
            Destroy(visualization.GetComponent<DragHandler>());
            SelectionFrame.SetActive(false);
        }
    }

    /// <summary>
    /// Fires on every drag update with (true, false) to report that dragging is in progress.
    /// </summary>
    void CheckForSuccessfulDrag(Vector3 position) {
        EventTutorialChampionMove(true, false);
    }

    /// <summary>
    /// Converts the drop position to screen space for CreatureActivator.Check. An accepted drop
    /// reports (false, true) and plays the card. A rejected drop reports (false, false) and
    /// animates the card back to its slot.
    /// </summary>
    void CheckForSuccessfulDragEnd(Vector3 position) {
        if (SingletonMonobehaviour<CreatureActivator>.Instance.Check(Camera.main.WorldToScreenPoint(position))) {
            EventTutorialChampionMove(false, true);
            StartCoroutine(MoveToScreenMid(_playAnimCurve, 0.5f));
        } else {
            EventTutorialChampionMove(false, false);
            ResetVisualizationPosition();
        }
    }

    /// <summary>
    /// Notifies the manager first. Over dur seconds it then moves the card toward the world origin
    /// along the curve and grows it by up to half its size. It holds for three seconds, hides the
    /// skill icon and returns the card. With a curve that reaches 1, the last step scales the card
    /// to (1.5, 1.5, 1.5).
    /// </summary>
    IEnumerator MoveToScreenMid(AnimationCurve curve, float dur) {
        SingletonMonobehaviour<CombatTutorialManager>.Instance.ChampionPlayed();
        AudioManager.PlayAudio(SFXFILES.DUELPLAYCHAMPION);
        used = true;
        Vector3 startPos = visualization.transform.position;
        Vector3 targetPos = new Vector3(0, 0, 0);

        float currentPlayDuration = 0;
        while (currentPlayDuration <= dur) {
            visualization.transform.position = Vector3.Lerp(startPos, targetPos, curve.Evaluate(currentPlayDuration / dur));
            Vector3 tmp = visualization.transform.localPosition;
            // Resets local z to 0 after each world-space move, so only x and y follow the lerp in
            // local space.
            tmp = new Vector3(tmp.x, tmp.y, 0);
            visualization.transform.localPosition = tmp;
            currentPlayDuration += Time.deltaTime;
            // Scale is evaluated after the time step, so it runs one frame ahead of the position.
            visualization.transform.localScale = Vector3.one + Vector3.one * 0.5f * curve.Evaluate(currentPlayDuration / dur);
            yield return new WaitForEndOfFrame();
        }

        // Dragging is removed only after the motion ends; this also hides the selection frame.
        enableDragging(false);
        yield return new WaitForSeconds(3f);
        if (_skillIcon != null) {
            _skillIcon.SetActive(false);
        }
        ResetVisualizationPosition();
    }

    /// <summary>
    /// Setting the maximum also refills current health. It sets _oldPlayerLife so the next bar
    /// animation starts from full, and it updates the bar and text at once. A maximum of 0 makes
    /// the fill NaN from 0/0.
    /// </summary>
    public int maxHealth {
        get {
            return _maxHealth;
        }
        set {
            _maxHealth = value;
            _currentHealth = _maxHealth;
            _oldPlayerLife = _maxHealth;
            LifeBar.fillAmount = _currentHealth / (float)_maxHealth;
            lifeText.text = _currentHealth + " / " + _maxHealth;
        }
    }

    public int currentHealth {
        get {
            return _currentHealth;
        }
        // Stores the raw value but clamps only the text to 0..max, so -5 of 20 shows "0 / 20". The
        // life bar is left to HealthCalculator.
        set {
            _currentHealth = value;
            if (_currentHealth <= 0) {
                lifeText.text = "0 / " + _maxHealth;
            } else if (_currentHealth >= _maxHealth) {
                lifeText.text = _maxHealth + " / " + _maxHealth;
            } else {
                lifeText.text = _currentHealth + " / " + _maxHealth;
            }
        }
    }


    public void PlayHitEffect() {
        HitEffect.SetActive(true);
        HitEffect.GetComponent<ParticleSystem>().Play();
        HitEffect.GetComponent<AudioPlayer>().Play();
        // Runs the screen shakes 0.3 s after the particles and sound. Invoke looks the method up
        // by this string, so the string must stay equal to the method's name.
        Invoke("PlayHitAnimation", .3f);
    }

    private void PlayHitAnimation() {
        animations.Play("Screenshake_2");
        HealthUI.GetComponentInChildren<Animation>().Play("Screenshake_2");
        Hand.GetComponentInChildren<Animation>().Play("Screenshake_2");
    }

    public void AddHealth(uint value) {
        // Caps at _maxHealth, so 15 of 20 plus 10 gives 20. The negated amount tells
        // HealthCalculator this is healing. A heal of 1 passes -1, the sentinel, so the shown
        // change is then derived from _oldPlayerLife instead.
        currentHealth = currentHealth + (int)value <= _maxHealth ? currentHealth + (int)value : _maxHealth;

        PlayHealEffect();
        StartCoroutine(HealthCalculator(-(int)value));
    }

    public void PlayHealEffect() {
        // Moves the effect to the card's local x and y but keeps the effect's own z.
        HealthEffect.transform.localPosition = new Vector3(visualization.transform.localPosition.x, visualization.transform.localPosition.y, HealthEffect.transform.localPosition.z);
        HealthEffect.SetActive(true);
        HealthEffect.GetComponent<ParticleSystem>().Play();
        HealthEffect.GetComponent<AudioPlayer>().Play();
    }

    public void AddDamage(uint value) {
        // Floors at 0, so 5 minus 8 gives 0. The pop-up still shows the full requested 8, not the
        // 5 actually lost.
        currentHealth = currentHealth - (int)value <= 0 ? 0 : currentHealth - (int)value;

        PlayHitEffect();
        StartCoroutine(HealthCalculator((int)value));
    }

    public void UpdateHealth(int dmg) {
    }

    /// <summary>
    /// Takes the bar's start from _oldPlayerLife and stores the new health there before waiting, so
    /// a second call during the wait animates from the updated value. A positive value shows the
    /// damage pop-up, a negative one shows the heal pop-up with its absolute value, and zero shows
    /// neither. Example: starting at 1.0 with 15 of 20 health, at 0.25 s left the bar shows lerp(1,
    /// 0.75, 0.5) = 0.875.
    /// </summary>
    private IEnumerator HealthCalculator(int valueToDisplay = -1) {
        float startLife = _oldPlayerLife == -1 ? 1f : _oldPlayerLife / (float)_maxHealth;
        int dmg = _oldPlayerLife == -1 ? 0 : _oldPlayerLife - _currentHealth;
        _oldPlayerLife = _currentHealth;
        dmg = valueToDisplay == -1 ? dmg : valueToDisplay;
        yield return new WaitForSeconds(0.3f);

        if (dmg > 0) {
            _damageVisualization.SetActive(true);
            _damageText.text = dmg.ToString();
        } else if (dmg < 0) {
            _healVisualization.SetActive(true);
            _healText.text = Mathf.Abs(dmg).ToString();
        }

        float animDur = 0.5f;

        while (animDur >= 0.0f) {
            LifeBar.fillAmount = Mathf.Lerp(startLife, _currentHealth / (float)_maxHealth, (0.5f - animDur) * 2);
            animDur -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        // Snaps to the exact final fill, since the loop can end on a frame where the lerp factor
        // was below 1.
        LifeBar.fillAmount = _currentHealth / (float)_maxHealth;
        yield return new WaitForSeconds(0.5f);
        _damageVisualization.SetActive(false);
        _healVisualization.SetActive(false);
    }

    public void ResetVisualizationPosition() {
        StartCoroutine(ResetVisualizationPositionCoroutine());
    }

    /// <summary>
    /// Moves the card back to this object's position and returns it to unit scale over 0.5 s with a
    /// linear lerp. It then sets both exactly, so no frame-timing remainder is left.
    /// </summary>
    IEnumerator ResetVisualizationPositionCoroutine() {

        float animDur = 0.5f;
        float localAnimDur = animDur;
        Vector3 startPos = visualization.transform.position;
        Vector3 startScale = visualization.transform.localScale;
        while (localAnimDur >= 0.0f) {

            visualization.transform.position = Vector3.Lerp(startPos, this.transform.position, (animDur - localAnimDur) / animDur);
            localAnimDur -= Time.deltaTime;

            visualization.transform.localScale = Vector3.Lerp(startScale, Vector3.one, (animDur - localAnimDur) / animDur);
            yield return new WaitForEndOfFrame();
        }
        visualization.transform.position = this.transform.position;
        visualization.transform.localScale = Vector3.one;
    }

    public void DestroyCreature() {
        StartCoroutine(DestroyCreatureCoroutine());
    }

    /// <summary>
    /// After one frame it fades the material's _Color alpha from 0.2 (tmp 0.1 times 2) to 0 over
    /// about 0.1 s. This happens only if the visualization has a Graphic, and the GameObject is not
    /// destroyed.
    /// </summary>
    private IEnumerator DestroyCreatureCoroutine() {
        float tmp = 0.1f;
        yield return new WaitForSeconds(0f);
        if (visualization.GetComponent<Graphic>() != null) {
            Graphic g = visualization.GetComponent<Graphic>();
            while (tmp > 0) {
                g.material.SetColor("_Color", new Color(1, 1, 1, tmp * 2));
                tmp -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            g.material.SetColor("_Color", new Color(1, 1, 1, 0));
        }
    }
}
