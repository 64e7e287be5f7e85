using UnityEngine;
using UnityEngine.SceneManagement;

namespace EnhancedScrollerDemos.MainMenu
{
    /// <summary>
    /// This class provides a button for returning to the main menu scene
    /// </summary>
    public class ReturnToMainMenu : MonoBehaviour
    {
        public void ReturnToMainMenuButton_OnClick()
        {
            // The literal must match the menu scene's name in the build settings, since renaming
            // the scene breaks this button.
            SceneManager.LoadScene("MainMenu");
        }
    }
}
