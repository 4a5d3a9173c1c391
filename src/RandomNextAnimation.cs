/*
 * Picks a weighted random index each time its animator state is entered and writes that index plus
 * one to transitionIndex. Awake turns the weights into running totals, so 1,3 becomes 1,4, and a
 * draw of 2.5 then selects index 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomNextAnimation : StateMachineBehaviour
{
    public List<float> probabilities = new List<float>();

    float[] probabilitiesSum;
    int count;

    void Awake()
    {
        count = probabilities.Count;
        if (count <= 0)
            return;

        probabilitiesSum = new float[count];
        probabilitiesSum[0] = probabilities[0];
        for (int i = 1; i < count; i++)
        {
            probabilitiesSum[i] = probabilitiesSum[i - 1] + probabilities[i];
        }
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        OnState(animator);
    }

    void OnState(Animator animator)
    {
        // With no weights, the parameter is left untouched.
        if (count <= 0)
            return;

        float random = Random.Range(0, probabilitiesSum[count - 1]);
        int chosenIndex = 0;
        for (int i = 0; i < count; i++)
        {
            if (random < probabilitiesSum[i])
            {
                chosenIndex = i;
                break;
            }
        }
        animator.SetInteger("transitionIndex", chosenIndex + 1); // see animator config
    }
}
