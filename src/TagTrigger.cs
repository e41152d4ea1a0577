using UnityEngine;

// A trigger volume that passes enters and exits on only for colliders carrying its tag.
public class TagTrigger : Dispatcher
{
    public string triggerTag = "Cordy";

    protected virtual void OnTagEnter(Collider c) { }
    protected virtual void OnTagExit(Collider c) { }

    void OnTriggerEnter(Collider c)
    {
        if (enabled && c.CompareTag(triggerTag)) OnTagEnter(c);
    }

    void OnTriggerExit(Collider c)
    {
        if (enabled && c.CompareTag(triggerTag)) OnTagExit(c);
    }
}
