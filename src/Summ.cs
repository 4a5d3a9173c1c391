/*
 * Adds term's current value to target; EndOfTurn applies these when it is invoked.
 */
using UnityEngine;

public struct Summ
{
    [SerializeField]
    private GameValue target;

    [SerializeField]
    private GameValue term;

    public void Apply()
    {
        target.Add(term.Get());
    }
}
