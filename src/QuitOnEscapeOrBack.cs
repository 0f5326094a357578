using UnityEngine;

/// <summary>
/// Simple script to quit the game when Escape (or Back) is pressed.
/// </summary>
public class QuitOnEscapeOrBack : MonoBehaviour
{
    private void Update()
    {
        // On Android Unity reports the Back button as KeyCode.Escape, so this one check covers
        // both.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
