/*
 * On Awake, deletes the save at persistentDataPath/save.bytes when its recorded file equals
 * oldVPFileName, then shows popup if one is assigned. It does nothing when there is no save or
 * oldVPFileName is empty.
 */
using UnityEngine;
using NorviVo.Template.Classic;
using Helper.Utilities;
using System.IO;

public class RemoveCorruptSave : MonoBehaviour
{
	public GameObject popup;
	
	public string oldVPFileName;
	 
	private string m_filePath;

	private void Awake()
	{
		m_filePath = Application.persistentDataPath + "/save.bytes";
		
		if (!File.Exists(m_filePath) || string.IsNullOrEmpty(oldVPFileName))
			return;
		
		GameData data;
		DataManager.LoadBinaryData<GameData>(m_filePath, out data);

		if (data.file == oldVPFileName)
		{
			File.Delete (m_filePath);
			if (popup)
				popup.SetActive(true);
		}
			
	}
}
