/*
 * Defines a timeline comment track whose per-frame event update does nothing.
 */
using UnityEngine;

namespace Flux {
    /// <summary>
    /// Timeline general comment data.
    /// </summary>
    public class FCommentTrack : FTrack {
        public FCommentTrack() {
        }
        public override void UpdateEvents(int frame, float time) {

        }
    }
}
