/*
 * Keeps this GameObject active only while the GameValue equals targetValue, and checks this at
 * once in Awake.
 */
using UnityEngine;

public class GameValueToSetActive : MonoBehaviour, IGameValueListener
{
    [SerializeField] private GameValue gameValue;
    [SerializeField] private int targetValue;

    public void Call(GameValue gameValue)
    {
        gameObject.SetActive(gameValue.Get() == targetValue);
    }

    void Awake()
    {
        gameValue.Subscribe(this);
        Call(gameValue);
    }

    void OnDestroy()
    {
        gameValue.Unsubscribe(this);
    }
}
