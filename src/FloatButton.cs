/*
 * Holds references for a floating button, its label and its tip and time widgets.
 */
using UnityEngine;
using GameCore;
using ResourceLoad;
using NetworkFrame;

public class FloatButton : MonoBehaviour
{
    public UILabel BtnLabel;
    public UIButton Btn;
    public Transform mTransform;

    public GameObject tipInfo;
    public UILabel tipLabel;
    public UILabel timeLabel;
}
