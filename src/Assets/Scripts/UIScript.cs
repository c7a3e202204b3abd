/*
 * Provides the menu button handlers: starting a run with a zeroed game clock, quitting, returning
 * to the start menu, and toggling the two static options, where each toggle also flips the image
 * that marks that option as off.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIScript : MonoBehaviour
{
    [SerializeField]
    private Image teleportLocatorDisabled;
    [SerializeField]
    private Image easyModeDisabled;

    private void Start()
    {
        // In the editor on the start menu, easy mode is toggled once at load, turning off the
        // value SettingsScript.Awake set earlier.
        if (Application.isEditor) //for debugging
        {
            if(SceneManager.GetActiveScene().name == "StartMenu")
            {
                EasyModeButton();
            }
        }
    }

    public void StartButton()
    {
        SettingsScript.gameTimer = 0;
        SceneManager.LoadScene("MainGame");
    }

    public void ExitButton()
    {
        Application.Quit();
    }

    public void RetryButton()
    {
        SceneManager.LoadScene("StartMenu");
    }

    public void TeleportLocatorButton()
    {
        SettingsScript.teleportLocator = !SettingsScript.teleportLocator;
        teleportLocatorDisabled.enabled = !teleportLocatorDisabled.isActiveAndEnabled;
    }

    public void EasyModeButton()
    {
        SettingsScript.easyMode = !SettingsScript.easyMode;
        easyModeDisabled.enabled = !easyModeDisabled.isActiveAndEnabled;
    }
}
