//数据类型：guideStep

public class JDguideStep
{
    /// <summary>
    /// arg0 to arg2 are raw strings; nothing in this class parses them.
    /// </summary>
    public string arg0;
    public string arg1;
    public string arg2;
    /// <summary>
    /// delay, scale and TargetScale are floats; every other numeric column is an int.
    /// </summary>
    public float delay;
    public string EndPoint;
    public int first_gkid;
    public int group;
    public int id;
    public string msg;
    /// <summary>
    /// offset, point and EndPoint are plain strings, not vectors, so any coordinates stay text.
    /// </summary>
    public string offset;
    public int openlv;
    public string operation;
    public int pass_gkid;
    public string point;
    public float scale;
    public int sdkstep;
    public string sound;
    public int sync;
    public float TargetScale;
    public string tip;
}
