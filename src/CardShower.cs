/*
 * Attaches a card display to the object's DirectionToMainCamera child. In the editor, Reset picks
 * a Card asset by the object's name when none is assigned. At Start it builds a small world-space
 * canvas holding the card UI. It also adds a sibling object with a radius-3 sphere collider, whose
 * RaycastEnabler receives that canvas.
 */
using UnityEngine;

public class CardShower : MonoBehaviour
{
    [SerializeField] protected Card card;
    [SerializeField] protected PassiveCardUI passiveCardUIPrefab;

    private void Reset()
    {
        if (card)
        {
            return;
        }
        Card[] cards = Resources.LoadAll<Card>("");
        string name = gameObject.name;
        Card foundCard = null;
        int count = 4;
        // Tries up to four names, stripping everything through the first underscore at each step;
        // e.g. "Old_Farm_2" tries "Old_Farm_2", "Farm_2", "2", then "2" again.
        for (int i = 0; i < count && foundCard == null; i++)
        {
            if (foundCard == null)
            {
#pragma warning disable CS0252
                foundCard = TryGetCard(cards, name);
#pragma warning restore CS0252
            }
            name = ReduceName(name);
        }
        if (foundCard == null)
        {
            return;
        }
        card = foundCard;
    }

    private Card TryGetCard(Card[] array, string name)
    {
        // Exact, case-sensitive match on the asset name; the first match wins, and the result is
        // null if none matches.
        return System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Where(array, c => c.name == name));
    }
    private string ReduceName(string name)
    {
        int index = name.IndexOf('_');
        if (index >= 0)
        {
            return name.Remove(0, index + 1);
        }
        return name;
    }
    protected virtual void Start()
    {
        var direction = GetComponentInChildren<DirectionToMainCamera>(true);
        if (!direction)
        {
            return;
        }
        var tr = direction.transform;
        if (!tr)
        {
            return;
        }
        // A scale of 0.01 turns the 200 by 200 canvas into 2 by 2 units of the parent's space,
        // mirrored on X and offset 1.5 units along local Z.
        Vector3 scale = new Vector3(-1, 1, 1);
        var g = new GameObject("Canvas");
        g.transform.parent = tr;
        g.transform.localScale = scale / 100f;
        g.transform.localPosition = new Vector3(0, 0, 1.5f);
        g.transform.localRotation = Quaternion.identity;
        var c = g.AddComponent<Canvas>();
        c.renderMode = RenderMode.WorldSpace;
        g.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
        var ui = Instantiate(passiveCardUIPrefab, g.transform, false);
        ui.Card = card;
        var ge = new GameObject("Enabler");
        ge.transform.parent = tr;
        ge.transform.localScale = Vector3.one;
        ge.transform.localPosition = Vector3.zero;
        ge.transform.localRotation = Quaternion.identity;
        var collider = ge.AddComponent<SphereCollider>();
        collider.radius = 3;
        var enabler = ge.AddComponent<RaycastEnabler>();
        enabler.TrySet(g);
    }
}
