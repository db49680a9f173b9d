/*
 * Menu hooks: Play starts the exit animation, a confirm sound and LevelManager.PlayGame, and
 * MainMenuExited calls StartGame.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    public void MainMenuPlay()
    {
        GetComponent<Animator>().Play("Main_Menu_Exit");
        AudioManager.instance.Play("confirm");
        LevelManager.instance.PlayGame();
    }

    public void MainMenuExited()
    {
        LevelManager.instance.StartGame();
    }
}
