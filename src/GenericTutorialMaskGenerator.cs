using UnityEngine;

/// <summary>
/// Makes the tutorial mask's sprite: a screen-sized darkening with a hole of the step's shape
/// around rect.
/// </summary>
public static class GenericTutorialMaskGenerator
{
    /// <summary>
    /// A blank screen-sized sprite stands for the drawn mask: the hole, its shape, the colour and
    /// the custom shape are not painted.
    /// </summary>
    public static Sprite CreateMask(Rect rect, GenericTutorial.Shape shape, Color color, Sprite customShapeSprite)
    {
        Texture2D texture = new Texture2D(Screen.width, Screen.height);
        return Sprite.Create(texture, new Rect(0, 0, Screen.width, Screen.height), new Vector2(0.5f, 0.5f));
    }
}
