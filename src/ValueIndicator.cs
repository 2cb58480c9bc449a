/*
 * Shows a floating value label with a soft or hard icon, moves it with a two-second DOTween, and
 * then deactivates it so ValueIndicatorPool can reuse it.
 */
using TMPro;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

using Random = UnityEngine.Random;

public class ValueIndicator : MonoBehaviour
{
    [SerializeField] private Sprite softIcon, hardIcon;

    private Image    _iconImage;
    private TMP_Text _valueText;

    public void Init(string val, bool useSoftIcon = true)
    {
        _iconImage.sprite = useSoftIcon ? softIcon : hardIcon;

        gameObject.SetActive(true);
		_valueText.text = val;
        transform.DOLocalMoveY(transform.position.y + 1, 2.0f).OnComplete(DisableIndicator);
    }

    private void Awake()
    {
        _valueText = GetComponentInChildren<TMP_Text>();
        // Takes the first TMP_Text and the first Image found on this object or its children, so
        // the icon Image must come before any other Image in the hierarchy.
        _iconImage = GetComponentInChildren<Image>();
    }

    private void DisableIndicator()
    {
        gameObject.SetActive(false);
    }
}
