/*
 * Animates income on screen: a text label with an amount flies from a screen point to the HUD
 * transform registered for a game value, and card images fly to the deck. Grid cells are converted
 * to screen coordinates first. A value with no registered target is expanded if it is a set, and
 * each member gets its own label. Flying objects come from per-kind pools whose first element is a
 * template that is cloned when no other entry is idle. A static Instance, set in Awake and cleared
 * on destroy, gives other code access.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

public class UIIncomeVisualizator : SerializedMonoBehaviour
{
    public static UIIncomeVisualizator Instance;
    
    [OdinSerialize]
    private Dictionary<GameValue, Transform> gameValues = new Dictionary<GameValue, Transform>();

    [SerializeField]
    private Transform deckTransform;
    [SerializeField]
    private List<FlyingObject> flyingObjectsGameValue;
    [SerializeField]
    private List<FlyingObject> flyingObjectsCards;
    
    [SerializeField]
    private FractionColorDictionary fractionColorDictionary;
    
    [SerializeField]
    private Grid grid;

    
    private void Awake()
    {
        Instance = this;
    }

    public Transform GetTargetValueTransform(GameValue gameValue)
    {
        // Throws KeyNotFoundException for an unregistered value, unlike the TryGetValue path
        // below.
        return gameValues[gameValue];
    }

    public void VisualizeIncomeGameValue(Vector3Int gridPosition, GameValue gameValue, float value, Action onAnimationFinished = null)
    {
        // Converts the cell to its world position, then to a screen point through the main camera,
        // so the label starts where the cell appears on screen.
        VisualizeIncomeGameValue(Camera.main.WorldToScreenPoint(grid.CellToWorld(gridPosition)), gameValue, value, onAnimationFinished);
    }

    public void VisualizeIncomeGameValue(Vector3 startPosition, GameValue gameValue, float value, Action onAnimationFinished = null)
    {
        // A zero amount shows nothing, and onAnimationFinished is not invoked.
        if (value == 0)
            return;
        
        if (!gameValues.TryGetValue(gameValue, out Transform targetTransform))
        {
            // A set with two members and value 5 produces two labels that each read 5, and the
            // same callback is passed to each member's flight.
            CheckGameValueSet(startPosition, gameValue, value, onAnimationFinished);
            return;
        }
        
        FlyingObject flyingObject = GetAvaliableFlyingObject(flyingObjectsGameValue);

        // Shows the amount followed by a TextMeshPro sprite tag when the name matches a score
        // name; for example, 3 for ScoreWorker gives 3<sprite name=W>.
        flyingObject.text.text = value + AddScoreIcon(gameValue.name);
        flyingObject.text.color = fractionColorDictionary.GetColorByStringPart(gameValue.name);
        flyingObject.Fly(startPosition, targetTransform, onAnimationFinished, 0f, 0.8f);
    }
    
    private void CheckGameValueSet(Vector3 startPosition, GameValue gameValue, float value, Action onAnimationFinished)
    {
        // Anything that is not a GameValueSet is dropped without a label.
        GameValueSet set = gameValue as GameValueSet;

        if (set == null)
            return;
        
        foreach (GameValue memberValue in set.GameValues)
        {
            VisualizeIncomeGameValue(startPosition, memberValue, value, onAnimationFinished);
        }
    }

    public void VisualizeIncomeCard(Vector3 startPosition, Action onAnimationFinished, Card card)
    {
        FlyingObject flyingCard = GetAvaliableFlyingObject(flyingObjectsCards);
        flyingCard.image.sprite = card.ButtonImage;
        flyingCard.backImage.sprite = card.CardBackSprite;
        flyingCard.text.text = LocalizationSettings.StringDatabase.GetLocalizedString(card.ButtonText);
        
        flyingCard.Fly(startPosition, deckTransform, onAnimationFinished, 1f, 0.8f);
    }

    public void ManyCardVisualizeCall(Vector3 startPosition, Action onAnimationFinished, List<Card> cards)
    {
        StartCoroutine(ManyCardsVisualize(startPosition, onAnimationFinished, cards));
    }
    
    private IEnumerator ManyCardsVisualize(Vector3 startPosition, Action onAnimationFinished, List<Card> cards)
    {
        yield return null;
        // Counts down as each card's callback runs, so the shared callback fires only after the
        // last card; 3 cards count 3, 2, 1, 0 and give one call.
        int flying = cards.Count;
        foreach (Card card in cards)
        {
            yield return new WaitForSeconds(0.1f);
            VisualizeIncomeCard(startPosition, () => { if (--flying == 0) onAnimationFinished?.Invoke(); }, card);
        }
        
        // An empty list still reports completion, so callers are not left waiting.
        if (cards.Count == 0)
            onAnimationFinished?.Invoke();
    }
    
    private FlyingObject GetAvaliableFlyingObject(List<FlyingObject> flyingObjects)
    {
        // Only the template exists, so the first usable item is cloned under the same parent.
        if (flyingObjects.Count == 1)
        {
            FlyingObject flyingObject2 = Instantiate(flyingObjects[0], flyingObjects[0].transform.parent);
            flyingObjects.Add(flyingObject2);
            return flyingObject2;
        }

        // Reuses the first idle clone; if all of them are flying, the pool grows by one.
        for (int i = 1; i < flyingObjects.Count; ++i)
        {
            if (!flyingObjects[i].IsFlying)
            {
                return flyingObjects[i];
            }
        }

        FlyingObject flyingObject = Instantiate(flyingObjects[0], flyingObjects[0].transform.parent);
        flyingObjects.Add(flyingObject);
        return flyingObject;
    }
    
    private string AddScoreIcon(string valueName)
    {
        switch (valueName)
        {
            case ("ScoreBusiness"):
                return "<sprite name=B>";
            case ("ScoreElite"):
                return "<sprite name=E>";
            case ("ScoreGovernment"):
                return "<sprite name=G>";
            case ("ScoreWorker"):
                return "<sprite name=W>";
        }
        
        // Other names get no icon.
        return "";
    }

    private void OnDestroy()
    {
        Instance = null;
    }
}
