// Stand-in for the iTween library: only ShakePosition, built on the LeanTween stand-in.
using UnityEngine;

public static class iTween
{
    // Shakes the object's position within amount, dying down over time, then puts it back.
    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        Transform tr = target.transform;
        Vector3 home = tr.position;
        float N(float lane, float k) => Mathf.PerlinNoise(lane, (1 - k) * time * 25) * 2 - 1;
        // Unscaled time here; iTween by default follows Time.timeScale.
        LeanTween.value(1f, 0f, time)
            .setOnStart(() => { if (target) home = tr.position; })
            .setOnUpdate(k =>
            {
                if (target) tr.position = home + new Vector3(amount.x * k * N(0.5f, k), amount.y * k * N(10.5f, k), amount.z * k * N(20.5f, k));
            })
            .setOnComplete(() => { if (target) tr.position = home; });
    }
}
