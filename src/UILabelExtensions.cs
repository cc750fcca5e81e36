using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Count-up animations of a label's number, run as a coroutine on the label itself.
/// </summary>
public static class UILabelExtensions
{
    public static void changeNumber(this UILabel label, int from, int to, float duration)
    {
        label.StartCoroutine(countTask(label, from, to, duration, n => n.ToString()));
    }

    /// <summary>
    /// Shows seconds as mm:ss, e.g. 75 as 01:15.
    /// </summary>
    public static void changeTimeMinSec(this UILabel label, int from, int to, float duration)
    {
        label.StartCoroutine(countTask(label, from, to, duration, n => string.Format("{0:d2}:{1:d2}", n / 60, n % 60)));
    }

    static IEnumerator countTask(UILabel label, int from, int to, float duration, Func<int, string> format)
    {
        for (float t = 0f; t < duration; t += Time.deltaTime)
        {
            label.text = format(from + (int)((to - from) * t / duration));
            yield return null;
        }
        label.text = format(to);
    }
}
