// Stand-in for the native platform side (the Android/iOS app around the game) that
// PlatformMsgManager hands its messages to: it prints each message.
using System;

public static class NativePlatform
{
    public static void OnUnityMessage(int msgId, int param1, int param2, int param3, int param4, string str1, string str2, string str3, string str4)
    {
        Console.WriteLine($"[Platform] message {msgId}: {param1} {param2} {param3} {param4} \"{str1}\" \"{str2}\" \"{str3}\" \"{str4}\"");
    }
}
