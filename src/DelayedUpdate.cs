/*
 * Each time the object is enabled, waits two fixed-update steps and then resets and recomputes the
 * anchors of every widget in LevelIcons.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class DelayedUpdate : MonoBehaviour
{
    public List<UIWidget> LevelIcons = new List<UIWidget>();

    void OnEnable()
    {
        StartCoroutine(DoDelayedUpdate());
    }

    IEnumerator DoDelayedUpdate()
    {
        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();

        foreach (UIWidget CurWidget in LevelIcons)
        {
            CurWidget.ResetAndUpdateAnchors();
        }
    }
}
