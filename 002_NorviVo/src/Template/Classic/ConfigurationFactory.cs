/*
 * Builds the play scene from engine settings. Awake loads the prefab named by "Template" from the
 * Resources folder named by "Templates Folder" and instantiates it. Start then applies the
 * optional margins and passes each configuration record present in the settings to the matching
 * component in the scene. Finally it removes only this component, so the configuration runs once
 * and the GameObject stays.
 */
using UnityEngine;
using NorviVo.Adjustable;

namespace NorviVo.Template.Classic
{
public class ConfigurationFactory : MonoBehaviour
    {
		private GameObject m_obj;

		private void Awake()
		{
			var settings = NorviVo.Engine.EngineSettings.instance;

			string template = (string)settings.fields["Template"];
			string templateFolder = (string)settings.fields["Templates Folder"];
			
			// The folder and template names are joined with no separator, so the folder value must
			// carry its own trailing slash.
			var prefab = Resources.Load(templateFolder + template) as GameObject;
			if (prefab == null)
			{
				Debug.LogError("There is no template " + template + " in the folder Resources/" + templateFolder);
				return;
			}
			
			//	InstantiateManagers
			m_obj = Instantiate(prefab) as GameObject;
		}

        private void Start()
        {
			// If Awake failed to load the template, Start exits here and the component is not
			// destroyed.
			if (m_obj == null)
				return;
			
			var settings = NorviVo.Engine.EngineSettings.instance;

			//	MARGINS

			if (settings.fields.ContainsKey("Right Margin"))
			{
				// Left Margin is read whenever Right Margin exists, so both keys are expected
				// together.
				int right_margin = (int)settings.fields["Right Margin"];
				int left_margin = (int)settings.fields["Left Margin"];

				int margins = right_margin + left_margin;
				
				var content = GameObject.Find("Content").GetComponent<RectTransform>();
				// Content shrinks by the sum of both margins. With right 40 and left 20, the width
				// drops by 60.
				content.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, content.rect.width - margins);

				// Centres the shrunk content between the two margins. With left 20 and right 40,
				// the offset is (20-40)/2 = -10, so it moves 10 units left. Integer division
				// truncates, so a difference of 1 gives 0.
				int offset = (left_margin - right_margin) / 2;

				content.anchoredPosition = new Vector2(content.anchoredPosition.x + offset, content.anchoredPosition.y);
			}

			//	MANAGE CONFIGURATIONS

			if (settings.fields.ContainsKey("UI Manager Data"))
			{
				// FindObjectOfType by type also returns derived components such as
				// MobileUIManager. The result is then used through the interface.
				var manager = (IUIManager)FindObjectOfType(typeof(UIManager));
				manager.Initialize((AdjustableObjectData)settings.fields["UI Manager Data"]);
			}
			
			if (settings.fields.ContainsKey("Flow Data"))
			{
				var flow = (IFlow)FindObjectOfType(typeof(Flow));
				flow.Initialize((AdjustableObjectData)settings.fields["Flow Data"]);
			}
			
			if (settings.fields.ContainsKey("Buttons Data"))
			{
				var buttons = (IButtons)FindObjectOfType(typeof(Buttons));
				buttons.Initialize((AdjustableObjectData)settings.fields["Buttons Data"]);
			}

			if (settings.fields.ContainsKey("Background Data"))
			{
				// The Background and Character objects are found by name and both configured
				// through their BackgroundItem component.
				var background = GameObject.Find("Background").GetComponent<BackgroundItem>();
				background.Initialize((AdjustableObjectData)settings.fields["Background Data"]);
			}
			
			if (settings.fields.ContainsKey("Character Data"))
			{
				var character = GameObject.Find("Character").GetComponent<BackgroundItem>();
				character.Initialize((AdjustableObjectData)settings.fields["Character Data"]);
			}

			if (settings.fields.ContainsKey("Loader Data"))
			{
				var loader = FindObjectOfType<GameLoader>();
				loader.Initialize((AdjustableObjectData)settings.fields["Loader Data"]);
			}

			if (settings.fields.ContainsKey("Kinematics Loader Data"))
			{
				var loader = FindObjectOfType<KinematicsLoader>();
				loader.Initialize((AdjustableObjectData)settings.fields["Kinematics Loader Data"]);
			}

			if (settings.fields.ContainsKey("Music Manager Data"))
			{
				var manager = FindObjectOfType<MusicManager>();
				manager.Initialize((AdjustableObjectData)settings.fields["Music Manager Data"]);
			}
			
			// Destroys only this component, not its GameObject.
			DestroyImmediate(this);
        }
    }
}
