/*
 * Tints the Image, Text or TMP text on the same object with the color that ClickerColorManager
 * gives for the chosen category, with an optional saturation override. It also runs in edit mode,
 * re-applying the color on inspector changes.
 */
using Common.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI
{
	[ExecuteInEditMode]
	public class ClickerColorController : MonoBehaviour
	{
		ClickerColorManager _colorManager;

		/// <summary>
		/// Uses the Manager registry in play mode and a scene search in the editor. A null result
		/// is searched again on the next access.
		/// </summary>
		private ClickerColorManager colorManager
		{
			get
			{
				if (this._colorManager == null)
				{
					if (Application.isPlaying)
					{
						this._colorManager = Manager.Get<ClickerColorManager>();
					}
					else 
					{
						this._colorManager = FindObjectOfType (typeof(ClickerColorManager)) as ClickerColorManager;
					}
				}
				return this._colorManager;
			}
		}

		public ClickerColorManager.ColorCategory category;

		[Range(0f,1f)]
		public float saturationValue = 1f;

		void OnValidate()
		{
			if (!Application.isPlaying) {
				UpdateColor ();
			}
		}

		void Start ()
		{
			UpdateColor ();
		}

		public void UpdateColor()
		{
			if (this.colorManager != null) {
				var image = GetComponent <Image> ();
				var text = GetComponent <Text> ();
				var tmpText = GetComponent <TMPro.TMP_Text> ();

				var color = this.colorManager.GetColorForCategory (this.category);

				// A value of 1 keeps the category color. Any other value replaces its HSV
				// saturation while keeping hue and value.
				if (this.saturationValue != 1)
				{
					float h, s, v;
					Color.RGBToHSV(color, out h, out s, out v);
					color = Color.HSVToRGB(h, this.saturationValue, v);
				}

				// Only the first of these components found is tinted, in the order Image, Text,
				// TMP. The existing alpha is kept.
				if (image != null)
				{
					image.color = new Color (color.r, color.g, color.b, image.color.a);
				}
				else if (text != null)
				{
					text.color = new Color (color.r, color.g, color.b, text.color.a);
				}
				else if (tmpText != null)
				{
					tmpText.color = new Color (color.r, color.g, color.b, tmpText.color.a);
				}
			}
		}
	}
}
