/*
 * An asset used as an identity token, which Get loads by name from the ContextKeys resources
 * folder.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ContextKey", menuName = "Technotopia/ContextKey", order = 1)]
public class ContextKey : ScriptableObject
{
    public static ContextKey Get(string name)
    {
        return Resources.Load<ContextKey>("ContextKeys/" + name);
    }
}
