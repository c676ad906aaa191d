/*
 * Holds only a Root transform field, which is set from outside.
 */
using UnityEngine;

namespace GameCore
{
    public class GamePool : MonoSingle<GamePool> {
        //binding
        public Transform Root;

    }
}
