/*
 * Keeps the full history of received hand frames, each wrapped in a new HandStateFrame, and tracks
 * the two most recent as PreviousFrame and CurrentFrame.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ZenreVex.Live {
	public class HandStateFramesSet {
		public List<HandStateFrame> Frames;
		public HandStateFrame PreviousFrame { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
		public HandStateFrame CurrentFrame { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

		public HandStateFramesSet() {
			Frames = new List<HandStateFrame>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HandStateFrame HandleReceivedFrame(HandFrame handFrame) {
			if (handFrame == null) {
				throw new ArgumentNullException(nameof(handFrame));
			}
			// The current frame is moved to PreviousFrame before it is replaced: after the first
			// call PreviousFrame is null, and after the second it is the first frame.
			PreviousFrame = CurrentFrame;
			CurrentFrame = new HandStateFrame {HandFrame = handFrame };
			// Every received frame is appended, none replaced.
			Frames.Add(CurrentFrame);
			return CurrentFrame;
		}
	}
}
