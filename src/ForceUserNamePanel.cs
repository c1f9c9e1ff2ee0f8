/*
 * Lets the player confirm or edit a name. The field starts with the stored name, and Close saves
 * the name, marks it set in PlayerPrefs and plays the closing animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class ForceUserNamePanel : MonoBehaviour 
{
	public Text DefaultNameText;
	public Animator cAnimator;

	private string _userName;

	public void OnEnable()
	{
		DefaultNameText.text = BRAVAFENAuthWizard.Instance.UserName;
		_userName = DefaultNameText.text;
	}

	public void OnNameChange(string name)
	{
		_userName = name;
	}

	public void Close()
	{
		// The flow event is logged only on the first confirmation.
		if(PlayerPrefs.GetInt("userNameSet",0) == 0)
		{
			RealTimeTcpLogger.TrySend("bravafen."+Settings.LoggingVersion+".flow.setUserName:1|c");
		}
		
		PlayerPrefs.SetInt("userNameSet",1);		
		BRAVAFENAuthWizard.Instance.SetUserName(_userName);
		
		cAnimator.Play("Close");
		Settings.SavePlayerPrefs();
		
		AudioManager.PlaySound("Menu Click Accept", transform.position, 0, 0.5f, false, 1f);
	}
}
