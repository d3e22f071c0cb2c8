/*
 * Lets the player pick a display name in two presses of one button. The first press checks the
 * typed name locally, then submits it to the PlayFab display-name update; on success the button
 * turns into Confirm, and the next press closes the panel. Each edit of the input field goes
 * through SetName, which clears the accepted flag, so any change forces a new check. isActive
 * stops the panel from being closed twice, and a tutorial callback set by the caller runs once,
 * after the panel has finished hiding.
 */
using System;
using PlayFab;
using PlayFab.ClientModels;
using TMPro;
using FenleLio.TextLocalization;
using FenleLio.UI;
using UnityEngine;

public class UI_Menu_SelectName : UI_PanelBase
{
	public UI_Button continueButton;
	public UI_Button closeButton;
	public TextMeshProUGUI errorMessage;

	public TMP_InputField textField;

	public Action tutorialCallback;

	public string originalName;
	private bool isActive;

	/// <summary>
	/// Set only when the server accepted currentName; while it is true the continue button closes
	/// the panel instead of checking again.
	/// </summary>
	private bool foundNameThatWorks;
	private string currentName = string.Empty;

	#region Panel Controls
	public class PanelSetup : PanelSetupBase
	{
		public string data;

		public PanelSetup(string data)
		{
			this.data = data;
		}
	}

	public override void SetupPanel(PanelSetupBase panelData)
	{
		PanelSetup setup = panelData as PanelSetup;
		if (setup is null)
		{
			Debug.LogError("Trying to setup panel with incorrect PanelSetup");
			return;
		}
	}

	public override void OnShowStarted()
	{
		errorMessage.text = string.Empty;

		textField.text = GameData.GetInstance().playerData.playerName;
		continueButton.interactable = true;
		closeButton.interactable = true;
		continueButton.SetText("Check");
		currentName = textField.text;
		isActive = true;

		// During the tutorial the close button is hidden, so the panel can only be left by
		// checking and confirming a name.
		closeButton.gameObject.SetActive(!GameData.GetInstance().playerData.IsShowingTutorial);
	}
	public override void OnShowComplete()
	{
	}

	public override void OnHideStarted()
	{
	}
	public override void OnHideComplete()
	{
		if (tutorialCallback != null)
		{
			// The field is cleared before the callback runs, so the callback fires only once, and
			// a new one set from inside it is kept.
			var callback = tutorialCallback;
			tutorialCallback = null;
			callback();
		}
	}
	#endregion

	#region Event Listeners
	public void ClickedClose()
	{
		if (!isActive)
			return;

		isActive = false;
		CanvasController.ReturnToPreviousPanel();
	}

	public void CheckName()
	{
		if (foundNameThatWorks)
		{
			ClickedClose();

			if (GameData.GetInstance().playerData.IsShowingTutorial)
				GameAnalyticsManager.TutorialStep(4);

			return;
		}

		// An empty name or one shorter than three characters is rejected silently: the button and
		// the message stay unchanged.
		var isNameValid = CheckIfAcceptable(currentName);
		if (!isNameValid)
			return;

		errorMessage.text = Localizer.GetString("Menu_SelectName_Connecting");
		continueButton.interactable = false;

		PlayFabHandler.instance.UpdateDisplayName(currentName, (result) =>
		{
			// A result whose name equals the stored player name is shown as taken, and the button
			// goes back to Check.
			if (result.DisplayName == GameData.GetInstance().playerData.playerName)
			{
				continueButton.SetText("Check");
				continueButton.interactable = true;
				foundNameThatWorks = false;
				errorMessage.text = Localizer.GetString("Menu_SelectName_AlreadyTaken").ToBoldString();
			}
			else
			{
				PlayerPrefs.SetString("PlayerUsername", currentName);
				continueButton.SetText("Confirm");
				continueButton.interactable = true;
				foundNameThatWorks = true;
				errorMessage.text = string.Empty;
				GameData.GetInstance().playerData.playerName = currentName;
			}
		}, (error) =>
		{
			continueButton.interactable = true;
			continueButton.SetText("Check");
			foundNameThatWorks = false;

			// If the stored name already equals the attempted one, no error text is shown and only
			// the button is reset.
			if (GameData.GetInstance().playerData.playerName == currentName)
			{
				continueButton.interactable = true;
				return;
			}

			Debug.LogError(error.ErrorMessage);

			// The match is on the exact server message text; any other error shows the generic
			// connection message.
			if (error.ErrorMessage == "Name not available")
			{
				errorMessage.text = Localizer.GetString("Menu_SelectName_AlreadyTaken").ToBoldString();
			}
			else
			{
				errorMessage.text = Localizer.GetString("Menu_SelectName_ConnectProblem").ToBoldString();
			}
		});
	}

	public void SetName(string newName)
	{
		currentName = newName;
		foundNameThatWorks = false;
		continueButton.SetText("Check");
		continueButton.interactable = true;
	}

	#endregion
	#region Internal
	/// <summary>
	/// Example: "Al" fails at length 2 and "Ali" passes; spaces count toward the length.
	/// </summary>
	public bool CheckIfAcceptable(string name)
	{
		if (string.IsNullOrEmpty(name) || name.Length < 3)
		{
			return false;
		}

		return true;
	}
	#endregion
}
