/*
 * Keeps one static table of timeouts keyed by increasing numbers; setTimeout adds one and returns
 * its key for clearTimeout, and Update counts each down by the frame's delta and fires it at zero
 * or below.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// Runs the timeouts on game time, from the Update of the one TimerController in the scene.
public class TimerController : MonoBehaviour {

    private class Timer {
        public float interval;
        public float remaining;
        public bool isRepeat;
        public Action callback;
    }

    private static Dictionary<int, Timer> timerDict = new Dictionary<int, Timer>();
    private static int lastTimerKey = 0;

    void Update () {
        // Copying the keys lets callbacks add or clear timers mid-pass; TryGetValue skips any
        // cleared earlier in the same pass.
        foreach (int key in new List<int>(timerDict.Keys)) {
            Timer timer;
            if (timerDict.TryGetValue(key, out timer) == false)
                continue;
            timer.remaining -= Time.deltaTime;
            if (timer.remaining > 0f)
                continue;
            if (timer.isRepeat)
                timer.remaining += timer.interval;
            else
                timerDict.Remove(key);
            timer.callback();
        }
    }

    public static int setTimeout(float pSeconds, bool pIsRepeat, Action pCallback) {
        lastTimerKey++;
        timerDict[lastTimerKey] = new Timer() { interval = pSeconds, remaining = pSeconds, isRepeat = pIsRepeat, callback = pCallback };
        return lastTimerKey;
    }

    public static void clearTimeout(int pKey) {
        timerDict.Remove(pKey);
    }
}
