/*
 * Tints a slider's fill image by blending from a start color to an end color as the slider's value
 * grows. Each color is taken either from a custom field or from the color manager by category.
 */
using GameUI;
using Common.Managers;
using UnityEngine;
using UnityEngine.UI;

public class SliderFillColor : MonoBehaviour
{
	public bool useStartColorCustom;
	public ClickerColorManager.ColorCategory startColorCategory;
	public Color startColorCustom;

	public bool useEndColorCustom;
	public ClickerColorManager.ColorCategory endColorCategory;
	public Color endColorCustom;

	public Image fillImage;

	private ClickerColorManager _colorManager;
	private Color               _startColor, _endColor;
	private Slider              _slider;
	
	public float val = 0.5f;

	private void Awake()
	{
		_colorManager = Manager.Get<ClickerColorManager>();
		// Expects a Slider on the same GameObject. Both colors are resolved once here, so later
		// changes to the public color fields have no effect.
		_slider       = GetComponent<Slider>();
		
		if (useStartColorCustom)
			_startColor = startColorCustom;
		else
			_startColor = _colorManager.GetColorForCategory(startColorCategory);
		
		if (useEndColorCustom)
			_endColor = endColorCustom;
		else
			_endColor = _colorManager.GetColorForCategory(endColorCategory);
	}
	
	private void LateUpdate()
	{
		if (!gameObject.activeSelf) return;
		// Color.Lerp clamps its factor to 0..1, so the end color is reached at 75% of maxValue and
		// held above it. For example, with maxValue 100 and value 30 the factor is 30/75 = 0.4.
		fillImage.color = Color.Lerp(_startColor, _endColor, _slider.value/(_slider.maxValue * 0.75f));
	}
}
