/*
 * Holds an inspector-set GameObject array, WinAniList, and has no behaviour of its own.
 */
using UnityEngine;

public class GameWinAni : MonoBehaviour 
{
    public GameObject[] WinAniList;
}
