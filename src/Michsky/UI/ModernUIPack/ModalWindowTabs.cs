/*
 * Switches between tabbed panels by playing open and close animator states on the outgoing and
 * incoming panel and on its matching button. Each button sits at the same index in ButtonList as
 * its panel in PanelList. InitializeTabs opens the panel and button at SelectedIndex, and it must
 * run before PanelAnim because it seeds currentPanel, which PanelAnim uses to find the button to
 * close. SelectedIndex tracks the open panel and currentPanel tracks the open button, and
 * PanelAnim moves both to the same index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Michsky.UI.ModernUIPack
{
    public class ModalWindowTabs : MonoBehaviour
    {
        GameObject openedTab;
        GameObject newWindow;
        GameObject currentButton;
        GameObject newButton;

        [HeaderAttribute("PANEL LIST")]
        public List<GameObject> PanelList = new List<GameObject>();
        [HeaderAttribute("BUTTON LIST")]
        public List<GameObject> ButtonList = new List<GameObject>();
        [HeaderAttribute("SETTINGS")]
        public int SelectedIndex;

        /// <summary>
        /// These are state names played on each panel's and button's Animator, so every listed
        /// object needs an Animator that contains these states.
        /// </summary>
        string openAnim = "Tab Open";
        string closeAnim = "Tab Close";
        string buttonOpenAnim = "Tab Button Open";
        string buttonCloseAnim = "Tab Button Close";

        // Private
        private int currentPanel;
        private Animator tabAnimator;
        private Animator tabAnimator2;
        private Animator tabButtonAnimator;
        private Animator tabButtonAnimator2;

        void Start()
        {
            InitializeTabs();
        }

        public void InitializeTabs()
        {
            // A SelectedIndex outside either list makes the indexer throw
            // ArgumentOutOfRangeException.
            currentPanel = SelectedIndex;
            currentButton = ButtonList[SelectedIndex];
            tabButtonAnimator = currentButton.GetComponent<Animator>();
            tabButtonAnimator.Play(buttonOpenAnim);

            openedTab = PanelList[SelectedIndex];
            tabAnimator = openedTab.GetComponent<Animator>();
            tabAnimator.Play(openAnim);
        }

        public void PanelAnim(int panelIndex)
        {
            // Requesting the tab that is already open does nothing. For example, with
            // SelectedIndex 0, PanelAnim(2) closes panel 0 and button 0 and opens panel 2 and
            // button 2.
            if (panelIndex != SelectedIndex)
            {
                openedTab = PanelList[SelectedIndex];
                SelectedIndex = panelIndex;
                newWindow = PanelList[SelectedIndex];

                tabAnimator = openedTab.GetComponent<Animator>();
                tabAnimator2 = newWindow.GetComponent<Animator>();
                tabAnimator.Play(closeAnim);
                tabAnimator2.Play(openAnim);

                // Buttons
                currentButton = ButtonList[currentPanel];
                currentPanel = panelIndex;
                newButton = ButtonList[currentPanel];

                tabButtonAnimator = currentButton.GetComponent<Animator>();
                tabButtonAnimator2 = newButton.GetComponent<Animator>();
                tabButtonAnimator.Play(buttonCloseAnim);
                tabButtonAnimator2.Play(buttonOpenAnim);
            }
        }
    }
}
