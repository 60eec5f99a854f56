/*
 * Dialog box controller: Start registers the static instance and hides the box, ShowDialog
 * activates it and passes text to DialogText to be typed out, and HideDialog closes it.
 */
using UnityEngine;

// ########################################################################
// Overall controller for the dialog box
public class Dialog : MonoBehaviour
{
    private static Dialog dialog;

    public DialogText dialogText;

    public static Dialog GetDialog()
    {
        return dialog;
    }

    // Start is called before the first frame update
    void Start()
    {
        dialog = this;
        HideDialog();
    }

    public bool IsDialogOpen()
    {
        return dialog.isActiveAndEnabled;
    }

    public void ShowDialog(string text)
    {
        dialog.gameObject.SetActive(true);

        dialogText.UpdateText(text);
        dialogText.gameObject.SetActive(true);
    }

    public void HideDialog()
    {
        // While DialogText is still typing, the hide request is ignored, so the box stays open
        // until the whole message has appeared.
        if (!dialogText.isUpdating)
        {
            dialogText.UpdateText("");
            dialog.gameObject.SetActive(false);
            dialogText.gameObject.SetActive(false);
        }
    }
}
