using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks a question; Yes sends the chosen method to the target by name.
/// </summary>
public class YesNoPopUp : MonoBehaviour {

	public static YesNoPopUp _instance;

	public GameObject PopUpWindow;
	public Text QuestionText;

	GameObject target;
	string method;
	int argument;

	void Awake()
	{
		_instance = this;
	}

	public void CreatePopUp(string question, GameObject target, string method, int argument)
	{
		this.target = target;
		this.method = method;
		this.argument = argument;
		QuestionText.text = question;
		PopUpWindow.SetActive(true);
	}

	public void YesPressed()
	{
		PopUpWindow.SetActive(false);
		target.SendMessage(method, argument);
	}

	public void NoPressed()
	{
		PopUpWindow.SetActive(false);
	}
}
