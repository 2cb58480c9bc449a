using UnityEngine;

/// <summary>
/// Holds the visualisation game object and reference to the corresponding ui object.
/// </summary>
public class GeneratorHolder : MonoBehaviour
{
	// Object which represents the empty space before any visualisation has been instantiated.
	public GameObject buildingSpaceTransform;
	// UIController for this generator
	public GameObject generatorUIControllerPrefab;

	public Transform intruderDestinationTransform;

	[HideInInspector]
	public GeneratorUIController generatorUIController;
	string _generatorId;

	public void Prepare (string generatorId)
	{
		_generatorId = generatorId;

		// The UI prefab is optional; without it generatorUIController stays null.
		if (generatorUIControllerPrefab == null) {
			return;
		}

		GameObject go = Instantiate (generatorUIControllerPrefab, transform, false);
		generatorUIController = go.GetComponent<GeneratorUIController> ();

		generatorUIController.Init (_generatorId);
	}

	/// <summary>
	/// Removes the bought building and shows the empty slot again; an unbought slot has no
	/// visualization and is left alone.
	/// </summary>
	public void SoftReset ()
	{
		// is the generator bought yet?
		Gameplay.Upgrades.GeneratorVisualization.GeneratorVisualization generatorHandler = GetComponentInChildren<Gameplay.Upgrades.GeneratorVisualization.GeneratorVisualization> ();

		if (generatorHandler == null) {
			return;
		}

		// Destroy takes effect at the end of the frame, so the visualization is still found until
		// then.
		Destroy (generatorHandler.gameObject);
		buildingSpaceTransform.SetActive (true);
	}
}
