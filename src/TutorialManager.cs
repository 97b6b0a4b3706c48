using UnityEngine;

public class TutorialManager : MonoBehaviour
{
	public static TutorialManager Instance;
	
	public GameObject TutorialPanel;
	
	void Awake()
	{
		Instance = this;
	}
	
	/// <summary>
	/// Level 0 is the tutorial; its panel is shown there only.
	/// </summary>
	public void ResetTutorial()
	{
		TutorialPanel.SetActive(GamemodeManager.Instance.CurrentLevel == 0);
	}
}
