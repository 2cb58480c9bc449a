/*
 * Keeps a growing list of ValueIndicator instances and reuses any inactive one before
 * instantiating a new copy of the prefab. ShowIndicator places the chosen indicator at the mouse
 * position and starts it.
 */
using System.Collections.Generic;

using UnityEngine;

public class ValueIndicatorPool : MonoBehaviourSingleton<ValueIndicatorPool>
{
    public ValueIndicator valueIndicatorPrefab;
    public List<ValueIndicator> valueIndicatorInstances = new List<ValueIndicator>();

    public ValueIndicator GetIndicator()
    {
        // Returns the first inactive instance. That instance stays inactive until Init activates
        // it, so two calls with no Init in between return the same one.
        foreach(ValueIndicator indicator in valueIndicatorInstances)
            if (!indicator.gameObject.activeSelf)
                return indicator;
        return SpawnIndicator();
    }

    public void ShowIndicator(string valueAmount = "1", bool softIcon = true)
    {
        ValueIndicator newIndicator = GetIndicator();
        Vector3 pos = Input.mousePosition;
        pos.z = 10; // so "Main Camera" isn't at the same position of the text
        // ScreenToWorldPoint uses pos.z as the distance from the main camera, which places the
        // indicator 10 units in front of it.
        newIndicator.transform.position = Camera.main.ScreenToWorldPoint(pos);
        newIndicator.Init(valueAmount, softIcon);
    }

    ValueIndicator SpawnIndicator()
    {
        ValueIndicator newIndicator = Instantiate(valueIndicatorPrefab);
        // New instances are added to the list and never removed here, so the list only grows.
        valueIndicatorInstances.Add(newIndicator);
        return newIndicator;
    }
}
