/*
 * Reveals a string in a UI Text one character per step, with UpdateMessage called each frame after
 * ShowMessage. ShowMessage resets the counters, turns literal backslash-n pairs into newlines and
 * pulls out the first rich-text tag pair so the label never shows an unclosed tag. Text between
 * two '|' characters is a pause command: its content is parsed as extra seconds to wait and then
 * cut out of the message. Fast-forward strips every command and shows the rest at once.
 */
using UnityEngine;
using UnityEngine.UI;


public class AutoMessage : MonoBehaviour
{
    /// <summary>
    /// Only Counting makes UpdateMessage do work; ShowMessage sets it and reaching the end sets
    /// EndOfLine.
    /// </summary>
    public enum MessageStep
    {
        Wait,
        Counting,
        EndOfLine
    }

    [SerializeField]
    float defMessageTime = 0.01f;
    public string message = null;
    bool isfastForward = false;

    public bool IsFastForward
    {
        get { return isfastForward; }
        set { isfastForward = value; }
    }
    int stringIndex = 0;
    float waitTime = 0f;
    MessageStep showStep = MessageStep.Wait;
    string tagStart = string.Empty;
    string tagEnd = string.Empty;
    bool isUseTag = false;
    /// <summary>
    /// Both indexes are moved left whenever a command in front of them is cut out, so they keep
    /// pointing at the tag positions in the current message.
    /// </summary>
    int tagStartIndex = -1;
    int tagEndIndex = -1;

    public MessageStep ShowStep
    {
        get { return showStep; }
    }

    Text lblMsg = null;
    public Text LabelMessage
    {
        get
        {
            if (lblMsg == null)
            {
                lblMsg = this.GetComponent<Text>();
            }
            return lblMsg;
        }
    }

    public void ShowMessage(string text)
    {
        waitTime = 0f;
        stringIndex = 0;
        message = text.Replace("\\n", "\n");

        isUseTag = false;
        tagStartIndex = message.IndexOf('<');
        //タグを使って文字を装飾している場合
        if (tagStartIndex >= 0)
        {
            isUseTag = true;
            int tagEndStartIndex = message.IndexOf('>',tagStartIndex+1);
            // Example: "ab<b>cd</b>e" gives tagStart "<b>" at 2 and tagEnd "</b>" at 7, and leaves
            // message as "ab<b>cde".
            tagStart = message.Substring(tagStartIndex, tagEndStartIndex - tagStartIndex + 1);
            tagEndIndex = message.IndexOf('<', tagEndStartIndex+1);
            tagEndStartIndex = message.IndexOf('>', tagEndIndex + 1);
            tagEnd = message.Substring(tagEndIndex, tagEndStartIndex - tagEndIndex + 1);
            message = message.Replace(tagEnd, string.Empty);
        }
        showStep = MessageStep.Counting;
    }

    public void UpdateMessage()
    {
        switch (showStep)
        {
            case MessageStep.Wait:
                return;
            case MessageStep.Counting:
                break;
            case MessageStep.EndOfLine:
                return;
        }
        if (waitTime > 0f && !isfastForward)
        {
            waitTime -= Time.deltaTime;
            if (waitTime < 0f)
            {
                waitTime = 0f;
            }
            else
            {
                return;
            }
        }
        if (stringIndex <= message.Length)
        {
            int currentIndex = stringIndex;
            // Once the reveal reaches the opening tag, the whole tag is counted in, so "<b>" never
            // appears half-typed.
            if (isUseTag && stringIndex >= tagStartIndex)
            {
                currentIndex += tagStart.Length;
            }
            if (currentIndex >= message.Length)
            {
                
                showStep = MessageStep.EndOfLine;
            }
            if (IsFastForward)
            {
                // Splitting on '|' puts plain text at even indexes and command contents at odd
                // ones; pos is each piece's start in the old string, and a command whose opening
                // '|' lies before a tag index shifts it by its length plus both pipes.
                string[] commands = message.Split('|');
                string copyMsg = string.Empty;
                int pos = 0;
                int startShift = 0;
                int endShift = 0;
                for (int i = 0; i < commands.Length; i++)
                {
                    if (i % 2 == 0)
                    {
                        copyMsg += commands[i];
                    }
                    else
                    {
                        if (pos - 1 < tagStartIndex) startShift += commands[i].Length + 2;
                        if (pos - 1 < tagEndIndex) endShift += commands[i].Length + 2;
                    }
                    pos += commands[i].Length + 1;
                }
                tagStartIndex -= startShift;
                tagEndIndex -= endShift;
                message = copyMsg;
                stringIndex = currentIndex = message.Length;
            }
            // With "ab<b>cde" and stringIndex 3, currentIndex is 6 and the label becomes
            // "ab<b>c</b>"; the closing tag goes back at index 7 once it is reached.
            LabelMessage.text = message.Substring(0, currentIndex);
            if (isUseTag && currentIndex >= tagStartIndex)
            {
                if (currentIndex >= tagEndIndex)
                {
                    LabelMessage.text = LabelMessage.text.Insert(tagEndIndex, tagEnd);
                }
                else
                {
                    LabelMessage.text += tagEnd;
                }
            }
            stringIndex++;

            if (!isfastForward)
            {
                waitTime = defMessageTime; 
            }
            
            // Example: "ab|0.5|c" at index 2 adds 0.5 seconds to the wait and becomes "abc"; tag
            // indexes after it move left by 5.
            if (currentIndex < message.Length && message[currentIndex] == '|')
            {
                int comnadEndIndex = message.IndexOf('|', currentIndex+1);
                string command = message.Substring(currentIndex, comnadEndIndex - currentIndex + 1);
                if (!isfastForward)
                {
                    waitTime += float.Parse(command.Replace("|", string.Empty)); 
                }
                if (currentIndex < tagStartIndex) tagStartIndex -= comnadEndIndex - currentIndex + 1;
                if (currentIndex < tagEndIndex) tagEndIndex -= comnadEndIndex - currentIndex + 1;
                message = message.Remove(currentIndex, comnadEndIndex - currentIndex + 1);
            }
        }
        else
        {
            showStep = MessageStep.EndOfLine;
        }

    }
}
