/*
 * Start parameter that hands three caller-supplied callbacks to a LoadLevelState, letting the
 * caller decide how loading starts, is detected as done, and finishes.
 */
using UnityEngine;
using System;

namespace States
{
    public class LoadLevelCustomStartParameter : LoadLevelStateStartParameter
    {
        public Action startLoading;
        public Func<bool> isLoaded;
        public Action onLoadAction;

        public override void SetupLoadLevelState(LoadLevelState state)
        {
            state.isLoaded = isLoaded;
            state.onLoaded = onLoadAction;
            state.startLoading = startLoading;
        }
    }
}
