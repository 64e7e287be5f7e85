using UnityEngine;
using UnityEngine.SceneManagement;

namespace EnhancedScrollerDemos.MainMenu
{
    /// <summary>
    /// This class manages the main menu scene for the Enhanced Scroller demos
    /// </summary>
    public class MainMenu : MonoBehaviour
    {
        /// <summary>
        /// This function is fired when the scene button has been pressed
        /// </summary>
        /// <param name="sceneName">The name of the scene to load</param>
        public void SceneButton_OnClick(string sceneName)
        {
            // Loading by name replaces the current scene, and the name must be a scene included in
            // the build or the load fails.
            SceneManager.LoadScene(sceneName);
        }
    }
}
