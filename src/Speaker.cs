/*
 * Asset whose name is the speaker key and whose Sprite is its portrait.
 */
using UnityEngine;

[CreateAssetMenu]
public class Speaker : ScriptableObject
{
    public Sprite Sprite;
}
