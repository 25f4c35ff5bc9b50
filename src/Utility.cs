/*
 * Word-wraps a message: once the current line reaches lineLength characters, the next space
 * becomes a line break.
 */
using UnityEngine;
using System.Text;

public class Utility {

    public static string getFormattedMessage(string message, int lineLength) {
        int column = 0;
        StringBuilder builder = new StringBuilder();
        for (int i=0; i<message.Length; i++) {
            // The space is replaced, not kept, and words are never split. For example, "hello
            // world" with lineLength 5 becomes "hello" and "world" on two lines.
            if (message[i] == ' ' && column >= lineLength) {
                builder.AppendLine();
                column = 0;
            } else {
                builder.Append(message[i]);
                column++;
            }
        }
        return builder.ToString();
    }
}
