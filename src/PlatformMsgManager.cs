/// <summary>
/// 平台消息管理
/// Hands the game's messages to the native platform side, which Init connects.
/// </summary>
public class PlatformMsgManager : Singleton<PlatformMsgManager>
{
    private System.Action<int, int, int, int, int, string, string, string, string> m_Platform;

    public void Init()
    {
        m_Platform = NativePlatform.OnUnityMessage;
    }

    /// <summary>
    /// 发送消息到平台
    /// </summary>
    public void SendUnityMessageToPlatform(int msgId, int param1, int param2, int param3, int param4, string str1, string str2, string str3, string str4)
    {
        m_Platform(msgId, param1, param2, param3, param4, str1, str2, str3, str4);
    }
}
