namespace Spine {
	using System.Collections.Generic;

	/// <summary>
	/// Implementations add any fired events to the given list.
	/// </summary>
	public interface Timeline {
		/** Applies this timeline to the specified desintation skeleton. */
		void Apply (Skeleton skeleton, float lastTime, float time, List<Event> events, float alpha);
	}
}
