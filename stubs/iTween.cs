// Stand-in for the iTween tweening asset: MoveTo really moves the object to the position over the time,
// Count counts an object's running tweens and Stop stops them all.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private static readonly List<iTween> running = new List<iTween>();
    private Vector3 from, to;
    private float time, elapsed;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.from = target.transform.position;
        tween.to = (Vector3)args["position"];
        tween.time = Convert.ToSingle(args["time"]);
        running.Add(tween);
    }

    public static int Count(GameObject target)
    {
        running.RemoveAll(t => !t);
        return running.FindAll(t => t.gameObject == target).Count;
    }

    public static void Stop()
    {
        foreach (iTween tween in running) Destroy(tween);
        running.Clear();
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float k = Mathf.Clamp(elapsed / time, 0, 1);
        transform.position = from + (to - from) * k;
        if (k >= 1)
        {
            running.Remove(this);
            Destroy(this);
        }
    }
}
