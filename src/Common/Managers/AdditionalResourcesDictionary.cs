using System;
using System.Collections.Generic;

namespace Common.Managers
{
    /// <summary>
    /// Extra resources by name (CurrencyManager.additionalResources).
    /// </summary>
    [Serializable]
    public class AdditionalResourcesDictionary : Dictionary<string, double>
    {
    }
}
