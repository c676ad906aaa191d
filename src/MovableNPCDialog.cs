// 创建一个简易的Npc对话,跟随移动.
using UnityEngine;

/// <summary>
/// Keeps an NPC dialog bubble at a screen position that tracks a world object; the component stays
/// disabled, so Update does not run, until Show is called.
/// </summary>
public class MovableNPCDialog : MonoBehaviour
{
    private Transform mTransform;
    private NPCDialog mDialog;
    private GameObject mSelf;
    private Vector3 mOffset;

    public float OffsetFactor = 1.5f;

    void Awake()
    {
        mTransform = transform;
        var go = GameCore.Single<GameCore.UIHandler>.Instance.GetUnitInstance("NPCDialog");
        mDialog = go.GetComponent<NPCDialog>();

        mDialog.Trans.parent = transform;
        mDialog.Trans.localScale = Vector3.one;
        enabled = false;
    }

    public void Show(GameObject self, Vector3 offset, string msg)
    {
        mSelf = self;
        mOffset = offset;
        enabled = true;
        mDialog.Show(msg, null, null, 2f, 3f);
    }

    void Update()
    {
        if (mSelf != null)
        {
            // Each frame the object's position plus OffsetFactor times the offset is mapped to
            // view space; with factor 1.5 and offset (0, 2, 0) the point is 3 units above the
            // object.
            var posInView = GameCore.Single<GameCore.Utility>.Instance.WordToViewPoint(mSelf.transform.position + OffsetFactor * mOffset, null);
            mTransform.localPosition = posInView;
        }
    }

    void DialogEnd(GameObject go)
    {
        if (mDialog != null && go == mDialog.gameObject)
        {
            Destroy(gameObject);
        }
    }
}
