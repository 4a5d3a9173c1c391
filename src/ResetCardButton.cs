/*
 * Enables a button only once the day counter reaches a stored activation day, and shows the days
 * left until then. Clicking the button moves the activation day cooldownTime days past the current
 * day. It listens to the day counter so the display updates each day.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ResetCardButton : MonoBehaviour, IGameValueListener
{
    [SerializeField] private TextMeshProUGUI counterText;
    [SerializeField] private GameValue dayCounter;
    [SerializeField] private GameValue resetCardDayActive;
    [SerializeField] private float cooldownTime = 4;
    
    private Button button;

    /// <summary>
    /// For example, activation day 7 on day 5 shows 2 and disables the button. From day 7 on, the
    /// text is blank and the button works.
    /// </summary>
    public void Call(GameValue gameValue)
    {
        float view = resetCardDayActive.Get() - dayCounter.Get();
        button.enabled = view <= 0;
        counterText.text = view <= 0 ? "" : view.ToString();
    }

    void Start()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(OnClick);
        dayCounter.Subscribe(this);
        // On day 0 the first activation day is set to cooldownTime, so the button starts locked.
        if(dayCounter.Get() == 0)
        {
            resetCardDayActive.Set(cooldownTime);
        }
        Call(dayCounter);
    }

    void OnClick()
    {
        resetCardDayActive.Set(dayCounter.Get() + cooldownTime);
        Call(dayCounter);
    }

    private void OnDestroy()
    {
        dayCounter.Unsubscribe(this);
    }
}
