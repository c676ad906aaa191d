/*
 * Stand-in for the phone's microphone and speaker in voice chat: there is no audio device here,
 * so a voice message asked to play is only kept as the last clip played.
 */
public class MicroPhoneInput
{
    private static MicroPhoneInput mInstance;

    public string LastClipData;

    public static MicroPhoneInput getInstance()
    {
        if (mInstance == null)
        {
            mInstance = new MicroPhoneInput();
        }
        return mInstance;
    }

    public void PlayClipData(string data)
    {
        LastClipData = data;
    }
}
