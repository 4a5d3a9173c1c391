/*
 * Draws a new card from StatsSO on Awake or on any later SetCardContent call, then shows it. The
 * card background goes on this object's SpriteRenderer and a type frame goes on the first child's
 * renderer.
 */
using UnityEngine;
using DG.Tweening;

public class CardController : MonoBehaviour
{
    [SerializeField] private StatsSO _stats;
    [SerializeField] private CardSO _card;
    [SerializeField] private ChanceChance _chance;

    [SerializeField] private Sprite[] _spriteTypeHolder;

    [SerializeField] private Sprite _monumentHolder;
    [SerializeField] private Sprite _specialHolder;


    private void Awake()
    {
        SetCardContent();
    }
    //рандомим карту и устанавливаем
    public void SetCardContent()
    {
        _card = _stats.SelectRandomCard(_card, _chance);


        _stats.StateUPD(_card);
        _chance.SetChance();
        GetComponent<SpriteRenderer>().sprite = _card._bG;
        // Special cards get _specialHolder, district-tied cards get _monumentHolder, and the rest
        // get _spriteTypeHolder indexed by the TypeCard value, so that array needs an entry for
        // each such type. Instance returns its sprite unchanged.
        transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = Instance((_card._type == TypeCard.Special)? _specialHolder: !(_card._isCardTieToDistrict) ? _spriteTypeHolder[(int)_card._type] : _monumentHolder);
    }
    private Sprite Instance(Sprite sp)
    {
        return sp;
    }


}
