/*
 * Builds the same card display as CardShower, but the canvas sits at a configurable local offset
 * instead of 1.5 units along Z. This Start replaces the base one without calling it, so only one
 * canvas is built. The Enabler collider still stays centred on the parent's origin, whatever the
 * offset.
 */
using UnityEngine;

public class CardShowerOffset : CardShower
{
    [SerializeField] private Vector3 _offset;
    protected override void Start()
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
        Vector3 scale = new Vector3(-1, 1, 1);
        var g = new GameObject("Canvas");
        g.transform.parent = tr;
        g.transform.localScale = scale / 100f;
        // E.g. an offset of (0, 2, 0) raises the canvas two units in the parent's space.
        g.transform.localPosition = _offset;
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
