/// <summary>
/// Tutorial steps whose values equal their suffixes, TUTORIAL_STATE_00 at 0 up to TUTORIAL_STATE_24
/// at 24, and COUNT is 25, so adding one to a state stays a real step only below TUTORIAL_STATE_24.
/// </summary>
public enum TUTORIAL_STATE
{
    TUTORIAL_STATE_00,
    TUTORIAL_STATE_01,
    TUTORIAL_STATE_02,
    TUTORIAL_STATE_03,
    TUTORIAL_STATE_04,
    TUTORIAL_STATE_05,
    TUTORIAL_STATE_06,
    TUTORIAL_STATE_07,
    TUTORIAL_STATE_08,
    TUTORIAL_STATE_09,
    TUTORIAL_STATE_10,
    TUTORIAL_STATE_11,
    TUTORIAL_STATE_12,
    TUTORIAL_STATE_13,
    TUTORIAL_STATE_14,
    TUTORIAL_STATE_15,
    TUTORIAL_STATE_16,
    TUTORIAL_STATE_17,
    TUTORIAL_STATE_18,
    TUTORIAL_STATE_19,
    TUTORIAL_STATE_20,
    TUTORIAL_STATE_21,
    TUTORIAL_STATE_22,
    TUTORIAL_STATE_23,
    TUTORIAL_STATE_24,
    COUNT
}
