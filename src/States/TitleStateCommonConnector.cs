/*
 * Adds title-screen logo, title image and animated-title prefab references to TitleStateConnector.
 */
using UnityEngine.UI;

namespace States
{
	public class TitleStateCommonConnector : TitleStateConnector
	{
		[UnityEngine.Header("Common Fields")]
		public Image logoImage;

		public Image titleImage;

		public InjectPrefab animatedTitle;
	}
}
