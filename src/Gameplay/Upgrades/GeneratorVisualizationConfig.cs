using System;

namespace Gameplay.Upgrades
{
    /// <summary>
    /// Where a generator (by its GeneratorManager config name) stands and what it shows. Without a
    /// visualizationObject prefab, the holder must already contain a GeneratorVisualization.
    /// </summary>
    [Serializable]
    public class GeneratorVisualizationConfig
    {
        public string generatorName;
        public GeneratorHolder generatorPositionHolder;
        public GeneratorVisualization.GeneratorVisualization visualizationObject;
        public string generatorOutputName;
    }
}
