using System.Collections.Generic;

/// Lookups into a track's keys, which are stored in time order.
public static class AnimKeyExtension
{
    /// The key in force at time t (the last one at or before it), or null before the first.
    public static AnimNode GetValue(this AnimNode[] nodes, float t)
    {
        int lo = 0, hi = nodes.Length - 1, found = -1;
        while (lo <= hi)
        {
            int mid = (lo + hi) / 2;
            if (nodes[mid].time <= t) { found = mid; lo = mid + 1; }
            else hi = mid - 1;
        }
        return found < 0 ? null : nodes[found];
    }

    /// Samples at the layer's time; localTime is its offset from the anim's clock, which moves no key.
    public static AnimNode GetValuePrecise(this AnimNode[] nodes, float localTime, float time)
    {
        return nodes.GetValue(time);
    }

    /// The commands keyed in [from, to), or null when there are none.
    public static AnimCommand[] GetValues(this AnimCommand[] commands, float from, float to)
    {
        List<AnimCommand> result = null;
        foreach (AnimCommand c in commands)
        {
            if (c.time >= from && c.time < to)
            {
                if (result == null) result = new List<AnimCommand>();
                result.Add(c);
            }
        }
        return result == null ? null : result.ToArray();
    }
}
