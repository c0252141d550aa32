using UnityEngine;

namespace NorviVo.Template.Classic
{	
	/// <summary>
	/// For displaying feedback graphics inside the the player's in-game experience.
	/// </summary>
	public class GraphicFeedback : MonoBehaviour
	{
		/// <summary>
		/// Unity constructs MonoBehaviours itself, so keep Unity API calls out of here.
		/// </summary>
		public GraphicFeedback()
		{

		}

		/// <summary>
		/// Displays the graphic.
		/// </summary>
		/// <param name="value">If the graphic should be visible or not.</param>
		public void SetActive(bool value)
		{
			// Deactivating the GameObject also hides its children and stops this component's
			// updates.
			this.gameObject.SetActive(value);
		}
	}
}
