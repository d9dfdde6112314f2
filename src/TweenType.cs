	/*
	 * Lists tween kinds with None first at 0, so an unset value means no tween.
	 */
	using UnityEngine;
	
	
		public enum TweenType 
		{
			None,

			TweenScale,
			TweenPosition,
			TweenRotation,
			TweenAlpha,
			TweenHeight,
			TweenWidth,
			TweenX,
			TweenY,
			TweenHop,
		}
