/*
 * Base of components that move a value between a start (0) and an end (1) state. SetPercentage
 * jumps there; Move(toStart, duration) travels to 0 or to 1 over duration seconds. The component
 * stays enabled while it travels and disables itself once it has arrived, so enabled tells
 * whether it is still moving.
 */
using UnityEngine;

public abstract class Lerper : MonoBehaviour
{
    float percentage, target, speed;

    protected abstract void Apply(float percentage);

    public void SetPercentage(float percentage)
    {
        this.percentage = target = percentage;
        Apply(percentage);
    }

    public void Move(bool toStart, float duration)
    {
        target = toStart ? 0f : 1f;
        speed = duration > 0f ? 1f / duration : float.MaxValue;
        enabled = true;
    }

    void Update()
    {
        if (percentage != target)
        {
            percentage = percentage.MoveTo(target, speed * Time.deltaTime);
            Apply(percentage);
        }
        if (percentage == target)
            enabled = false;
    }
}
