/*
 * Staggers the slide of its rows: each enable rebuilds the not-ready list, waits until every row
 * has called SetReady, then moves the rows in array order timeGap apart; Exit runs the same pass
 * outward and calls back after exitDelay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RowsAnimator : MonoBehaviour
{
    public AnimatedRow[] rows;
    public float timeGap;
    private List<AnimatedRow> notReady;
    public float movementDuration = 0.5f;
    public float exitDelay = 0.1f;

    void OnEnable()
    {
        notReady = new List<AnimatedRow>(rows);
        StartCoroutine(Animate(false));
    }

    public void Exit(Action callback)
    {
        StartCoroutine(Animate(true, callback));
    }

    private IEnumerator Animate(bool isExit, Action callback = null)
    {
        // 全ての行の準備が整うまで待つ
        while (notReady.Count > 0)
        {
            yield return null;
        }

        foreach (var row in rows)
        {
            if (isExit)
            {
                row.Exit(movementDuration);
            }
            else
            {
                row.Enter(movementDuration);
            }
            yield return new WaitForSeconds(timeGap);
        }

        if (isExit && callback != null)
        {
            yield return new WaitForSeconds(exitDelay);
            callback();
        }
    }

    public void SetReady(AnimatedRow r)
    {
        // Warns when the row is not in the list, such as a row outside rows or one reporting
        // twice.
        if (!notReady.Remove(r))
        {
            Debug.LogWarning("[ROWS_ANIMATOR] Failed to remove a row");
        }
    }
}
