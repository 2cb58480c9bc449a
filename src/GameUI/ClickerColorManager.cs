/*
 * Supplies UI colors by category from an Inspector-editable array of category and color pairs,
 * whose defaults are built from six-digit hex strings when the field is initialized.
 * GetColorForCategory scans that array for the first matching entry and falls back to black, and
 * Init has nothing to prepare.
 */
using System;
using System.Globalization;
using Common.Managers;
using UnityEngine;

namespace GameUI
{
    public class ClickerColorManager : Manager
    {
        public enum ColorCategory
        {
            BUTTON_STYLE_A_BACKGROUND,
            BUTTON_STYLE_A_FOREGROUND,
            BUTTON_STYLE_B_BACKGROUND,
            BUTTON_STYLE_B_FOREGROUND,
            BUTTON_STYLE_C_BACKGROUND,
            BUTTON_STYLE_C_FOREGROUND,
			BUTTON_STYLE_D_BACKGROUND,
            BUTTON_STYLE_D_FOREGROUND,
            BUTTON_INACTIVE_BACKGROUND,
            BUTTON_INACTIVE_FOREGROUND,
            TOP_BAR,
            BOTTOM_BAR,
            BRIGHT_FONT_COLOR,
            DARK_FONT_COLOR,
            SPECIAL_FONT_COLOR,
            SCROLL_ELEMENT_1_BACKGROUND,
            SCROLL_ELEMENT_2_BACKGROUND,
            ACHIEVEMENTS_POPUP_BACKGROUND,
            ACHIEVEMENTS_POPUP_FOREGROUND,
            BUILDING_SPACE_BACKGROUND,
            SHOP_BACKGROUND,
        }

        [Serializable]
        public struct CategoryToColor
        {
            public ColorCategory category;
            public Color color;
        }

        /// <summary>
        /// As a public serialized field, values saved in a scene or prefab replace these defaults.
        /// HexToColor is static because it runs in this field initializer.
        /// </summary>
        public CategoryToColor[] colors = new CategoryToColor[]
        {
            new CategoryToColor{category = ColorCategory.BUTTON_STYLE_A_BACKGROUND, color =  HexToColor("944E4E")},
            new CategoryToColor{category = ColorCategory.BUTTON_STYLE_A_FOREGROUND, color = HexToColor("CC7777")},
            new CategoryToColor{category = ColorCategory.BUTTON_STYLE_B_BACKGROUND, color = HexToColor("A8624D")},
            new CategoryToColor{category = ColorCategory.BUTTON_STYLE_B_FOREGROUND, color = HexToColor("E78F73")},
            new CategoryToColor{category = ColorCategory.BUTTON_STYLE_C_BACKGROUND, color = HexToColor("4A899B")},
            new CategoryToColor{category = ColorCategory.BUTTON_STYLE_C_FOREGROUND, color = HexToColor("4BFFF4")},
            new CategoryToColor{category = ColorCategory.BUTTON_STYLE_D_BACKGROUND, color = HexToColor("A15B36")},
            new CategoryToColor{category = ColorCategory.BUTTON_STYLE_D_FOREGROUND, color = HexToColor("FFE26A")},
            new CategoryToColor{category = ColorCategory.BUTTON_INACTIVE_BACKGROUND, color = HexToColor("565656")},
            new CategoryToColor{category = ColorCategory.BUTTON_INACTIVE_FOREGROUND, color = HexToColor("888888")},
            new CategoryToColor{category = ColorCategory.TOP_BAR, color = HexToColor("F3BD70")},
            new CategoryToColor{category = ColorCategory.BOTTOM_BAR, color = HexToColor("F3BD70")},
            new CategoryToColor{category = ColorCategory.BRIGHT_FONT_COLOR, color =  HexToColor("fff9e0")},
            new CategoryToColor{category = ColorCategory.DARK_FONT_COLOR, color =  HexToColor("451C1C")},
            new CategoryToColor{category = ColorCategory.SPECIAL_FONT_COLOR, color =  HexToColor("ffb44c")},
            new CategoryToColor{category = ColorCategory.SCROLL_ELEMENT_1_BACKGROUND, color = HexToColor("834343")},
            new CategoryToColor{category = ColorCategory.SCROLL_ELEMENT_2_BACKGROUND, color = HexToColor("fbb563")},
            new CategoryToColor{category = ColorCategory.ACHIEVEMENTS_POPUP_BACKGROUND, color = HexToColor("ffbd4b")},
            new CategoryToColor{category = ColorCategory.ACHIEVEMENTS_POPUP_FOREGROUND, color = HexToColor("ffbd4b")},
            new CategoryToColor{category = ColorCategory.BUILDING_SPACE_BACKGROUND, color = HexToColor("ffe0be")},
            new CategoryToColor{category = ColorCategory.SHOP_BACKGROUND, color = HexToColor("ffe3d4")},
        };

        /// <summary>
        /// Nothing to set up: the colors come from the serialized field.
        /// </summary>
        public override void Init()
        {
        }

        public Color GetColorForCategory(ColorCategory cat)
        {
            // Linear search, so with duplicate categories the first entry wins, and a category
            // missing from the array yields black instead of an error.
            var c = 0;
            while (c < colors.Length)
            {
                if (colors[c].category == cat) break;

                c++;
            }

            // c equals colors.Length only when the loop ran past the end without a match.
            return c >= colors.Length ? Color.black : colors[c].color;
        }

        private static Color HexToColor(string hexstring)
        {
            // Accepts an optional "#" or "0x" prefix; for example, "#0A1B2C" becomes "0A1B2C".
            if (hexstring.StartsWith("#"))
            {
                hexstring = hexstring.Substring(1);
            }

            if (hexstring.StartsWith("0x"))
            {
                hexstring = hexstring.Substring(2);
            }

            // Any other length, such as a three-digit shorthand or an eight-digit form with alpha,
            // gives black.
            if (hexstring.Length != 6)
            {
                return Color.black;
            }

            // Each pair of digits is one byte, so "0A1B2C" gives r 10, g 27 and b 44. A non-hex
            // character makes byte.Parse throw FormatException instead of returning black.
            var r = byte.Parse(hexstring.Substring(0, 2), NumberStyles.HexNumber);
            var g = byte.Parse(hexstring.Substring(2, 2), NumberStyles.HexNumber);
            var b = byte.Parse(hexstring.Substring(4, 2), NumberStyles.HexNumber);

            // Alpha is always opaque. Color32 converts implicitly to Color with each channel
            // divided by 255, so 10 becomes about 0.039.
            return new Color32(r, g, b, 255);
        }
    }
}
