/*
 * Plays a screen-shake animation whose strength depends on damage. Each instance adds itself to a
 * static list on Awake, and the static ScreenShake overloads call every instance. One overload
 * acts only on instances whose isOwnPlayer matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenShaker : MonoBehaviour
{
    private static List<ScreenShaker> screenShaker = new List<ScreenShaker>();

    public bool isOwnPlayer;

    private Animation anim;

    private void Awake()
    {
        anim = GetComponent<Animation>();
        screenShaker.Add(this);
    }

    private void CheckForScreenShake(bool ownPlayer, int damage)
    {
        if (isOwnPlayer == ownPlayer)
        {
            CheckForScreenShake(damage);
        }
    }

    private void CheckForScreenShake(int damage)
    {
        if (anim != null)
        {
            // Damage 0 to 99 picks Screenshake_1, 100 to 199 picks Screenshake_2, and 200 or more
            // picks Screenshake_3, so 150 picks Screenshake_2. Negative damage logs an error and
            // plays whatever clip is already set.
            if (damage >= 0 && damage <= 99)
            {
                anim.clip = anim.GetClip("Screenshake_1");
            }
            else if (damage >= 100 && damage <= 199)
            {
                anim.clip = anim.GetClip("Screenshake_2");
            }
            else if (damage >= 200)
            {
                anim.clip = anim.GetClip("Screenshake_3");
            }
            else
            {
                Debug.LogError("DAMAGE IS NEGATIVE!!!!!");
            }

            anim.Play();
        }
    }

    public static void ScreenShake(bool ownPlayer, int damage)
    {
        for (int i = 0; i < screenShaker.Count; i++)
        {
            screenShaker[i].CheckForScreenShake(ownPlayer, damage);
        }
    }

    public static void ScreenShake(int damage)
    {
        for (int i = 0; i < screenShaker.Count; i++)
        {
            screenShaker[i].CheckForScreenShake(damage);
        }
    }
}
