using UnityEngine;

public class NoRepeatRandom
{
    int count;
    int last = -1;

    public NoRepeatRandom(int count)
    {
        this.count = count;
    }

    /// <summary>
    /// An index below count, never the last one given unless count is 1.
    /// </summary>
    public int NextRandom
    {
        get
        {
            if (count < 2)
            {
                return 0;
            }
            // After the first draw, one index fewer is drawn and those from last up move one
            // higher, so every other index stays equally likely.
            int next = Random.Range(0, last < 0 ? count : count - 1);
            if (last >= 0 && next >= last)
            {
                next++;
            }
            last = next;
            return next;
        }
    }
}
