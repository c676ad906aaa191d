using UnityEngine;

/// <summary>
/// An emoticon in a chat line: the face sprite "face" + its two-digit number, placed x along the
/// line where the text leaves room for it.
/// </summary>
public class ChatFaceUnit : Node
{
    public UISprite face;

    public void Init(int faceId, float x)
    {
        if (face == null)
        {
            face = GetComponent<UISprite>();
        }
        face.spriteName = "face" + faceId.ToString("00");
        transform.localPosition = new Vector3(x, transform.localPosition.y, 0f);
    }
}
