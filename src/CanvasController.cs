/*
 * Swaps UI panels. The current panel plays an exit animation, and 0.3 seconds later it is hidden
 * and the requested panel is shown and becomes current.
 */
using UnityEngine;

public class CanvasController : MonoBehaviour
{
    public GameObject currentPanel;
    GameObject awaitingPanel;

    public void DisplayPanel(GameObject panel)
    {
        // Invoke finds ShowPanel by its name string, so renaming that method stops the swap.
        // awaitingPanel is read only after the delay.
        Invoke("ShowPanel", 0.3f);
        awaitingPanel = panel;

        switch (currentPanel.name)
        {
            // The main menu panel has its own exit clip.
            case "Main Menu":
                currentPanel.GetComponent<Animator>().Play("Panel_Exit_MM");
                break;

            default:
                currentPanel.GetComponent<Animator>().Play("Panel_Exit");
                break;
        }
    }

    void ShowPanel()
    {
        currentPanel.SetActive(false);
        currentPanel = awaitingPanel;
        awaitingPanel.SetActive(true);
    }
}
