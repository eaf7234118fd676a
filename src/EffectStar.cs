/*
 * Plays a short flash of three spinning line objects. Awake and Init hide them. Act calls Run,
 * which places them at z -1, -21 and -41, picks a random start angle from 0 to 180 degrees and
 * starts CoIRUN. For 0.1 s the coroutine turns all three at 100 degrees per second, each trailing
 * the one before by 20 degrees, and fades their material alpha in and out. OnDone then hides them
 * again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectStar : MonoBehaviour
{
    private const float TARGET_TICK = 0.1f;

    /// <summary>
    /// Must hold at least three entries; only indices 0 to 2 are used, and each needs a Renderer
    /// whose material has a _Color property.
    /// </summary>
    public List<GameObject> lines;

    float angleSpeed;
    float myAngle;
    float tick;

    public void Awake()
    {
        tick = 0.0f;
        Init();
    }
    public void Init()
    {
        tick = 0.0f;
        for (int i = 0; i < 3; i++)
        {
            GameObject go = lines[i].gameObject;
            go.GetComponent<Renderer>().enabled = false;
        }
    }
    public void Act()
    {
        Run();
    }

    void Run()
    {
        for (int i = 0; i < 3; i++)
        {
            GameObject go = lines[i].gameObject;
            go.GetComponent<Renderer>().enabled = true;

            go.transform.localPosition = new Vector3(0, 0, -1f - 20f * (i));
        }

        angleSpeed = 100f;
        myAngle = Random.Range(0f, 180f);
        tick = TARGET_TICK;

        // Started by string name, so renaming CoIRUN breaks this call without any compile error.
        StartCoroutine("CoIRUN");
    }

    IEnumerator CoIRUN()
    {
        float alpha = 0;
        while (tick > 0.0f)
        {
            // 2 * 0.1 / 2.5 = 0.08, so alpha ramps 0 to 1 over the first 0.02 s (tick 0.09 gives
            // 0.5), then holds until tick drops below 0.02 and fades to 0 over the last 0.02 s.
            if (tick > ((2.0f * TARGET_TICK) / 2.5f))
            {
                alpha = (TARGET_TICK - tick) / (TARGET_TICK / 5.0f);
                if (alpha > 1.0f)
                    alpha = 1.0f;
            }
            else if (tick < ((TARGET_TICK / 5.0f)))
            {
                alpha = tick / (TARGET_TICK / 5.0f);
                if (alpha > 1.0f)
                    alpha = 1.0f;
            }

            tick -= Time.deltaTime;
            myAngle -= (angleSpeed * Time.deltaTime);

            for (int i = 0; i < 3; i++)
            {
                GameObject go = lines[i].gameObject;
                go.transform.localEulerAngles = new Vector3(0f, 0f, myAngle - 20f * i);
                Alpha(go, alpha);
            }

            yield return null;
        }

        yield return null;
        OnDone();
    }

    void OnDone()
    {
        for (int i = 0; i < 3; i++)
        {
            GameObject go = lines[i].gameObject;
            go.GetComponent<Renderer>().enabled = false;
        }
    }

    void Alpha(GameObject go, float alpha = 1.0f)
    {
        PriveLio.Diagnostics.Debugger.Assert(go != null, "EffectStar.Alpha : go is null");
        go.GetComponent<Renderer>().material.SetColor("_Color", new Color(1f, 1f, 1f, alpha));
    }

}
