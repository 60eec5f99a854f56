/*
 * Types a message into a UI Text one character at a time. UpdateText loads the string and restarts
 * the count. Update shows a longer prefix each time the accumulated frame time passes 0.05
 * seconds, and isUpdating reports whether typing is still going on.
 */
using UnityEngine;
using UnityEngine.UI;

// ########################################################################
// Controller which types out dialog text one character at a time
public class DialogText : MonoBehaviour
{
    public bool isUpdating;

    private string textString;
    private int currentCharNum;
    private static float MAX_CHARACTER_WAIT_TIME = 0.05f;
     private float characterWaitTime;

    public static DialogText dialogText;

    public static DialogText GetDialogText()
    {
        return dialogText;
    }

    // Start is called before the first frame update
    void Start()
    {
        dialogText = this;
        isUpdating = false;
        textString = "";
        currentCharNum = 0;
    }

    // Update is called once per frame
    void Update()
    {
        characterWaitTime += Time.deltaTime;

        if (this.isUpdating)
        {
            if (characterWaitTime > MAX_CHARACTER_WAIT_TIME)
            {
                // The prefix is shown before the counter goes up, so the full string appears one
                // tick before this stop test passes; for "Hi" the ticks show "", "H", "Hi", then
                // stop.
                if (textString.Length == currentCharNum - 1)
                {
                    // Stop updating text
                    this.isUpdating = false;
                }
                else
                {
                    this.GetComponent<Text>().text = textString.Substring(0, currentCharNum++);
                    this.characterWaitTime = 0f;
                }
            }
        }
    }

    public void UpdateText(string newTextString)
    {
        this.textString = newTextString;
        this.isUpdating = true;
        currentCharNum = 0;
    }

    void OnDisable()
    {
        // Clearing the text on disable means a reopened box starts empty instead of showing the
        // previous message.
        this.GetComponent<Text>().text = "";
    }
}
