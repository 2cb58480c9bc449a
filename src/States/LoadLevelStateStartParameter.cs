/*
 * Configures a LoadLevelState during its StartState. The default variant loads a scene additively
 * and then sets stateType; the other only sets stateType without loading anything.
 */
using Common.Managers.States;
using System;

namespace States
{
  public abstract class LoadLevelStateStartParameter : StartParameter
  {
    abstract public void SetupLoadLevelState(LoadLevelState state);
  }

  public class LoadLevelDefaultStartParameter : LoadLevelStateStartParameter
  {
    public string sceneToLoadName;
    public Type stateType;

    override public void SetupLoadLevelState(LoadLevelState state)
    {
      state.LoadScene(sceneToLoadName);
      state.LoadStateAfter(stateType);
    }
  }

  public class LoadLevelOnlyStateStartParameter : LoadLevelStateStartParameter
  {
    public Type stateType;

    override public void SetupLoadLevelState(LoadLevelState state)
    {
      // Makes isLoaded always true once loading starts, so the state's first update runs onLoaded.
      state.startLoading = () => state.isLoaded = () => true;
      state.LoadStateAfter(stateType);
    }
  }
}
