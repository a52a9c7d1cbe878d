/*
 * Turns an event name into a ChatEvents value: only the exact, case-sensitive "ChatNewMessage"
 * maps to ChatNewMessage.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class ChatEventsManager
{
    static Dictionary<string, int> lg;

    public enum ChatEvents
    {
        ChatNewMessage     = 0,
        WarningEvent = 1,
    };

    public static ChatEvents ParseString(string str)
    {
        switch (str)
        {
            case ("ChatNewMessage"):
                return ChatEvents.ChatNewMessage;
            // Any other name, null included, becomes WarningEvent.
            default:
                return ChatEvents.WarningEvent;
        }
    }
}
