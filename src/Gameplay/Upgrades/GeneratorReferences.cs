namespace Gameplay.Upgrades
{
    /// <summary>
    /// GameController's runtime entry for one generator: its logic and its place in the scene.
    /// </summary>
    public class GeneratorReferences
    {
        public Generator.Generator generator;
        public GeneratorVisualizationConfig visualizationConfig;
    }
}
