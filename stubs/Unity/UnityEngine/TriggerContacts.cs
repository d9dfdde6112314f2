// Stand-in for Unity's 2D physics, its trigger contacts only: after each fixed step, two enabled 2D colliders that begin
// to overlap (one a trigger, one of them under a Rigidbody2D) both get OnTriggerEnter2D(other), and OnTriggerExit2D(other)
// when they part. Box colliders are compared by the world box around their turned corners; other shapes are points.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	internal static class TriggerContacts
	{
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		internal static void Step()
		{
			Collider2D[] all = Engine.FindObjects(typeof(Collider2D)).Cast<Collider2D>().Where(c => c.enabled).ToArray();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++)
				{
					Collider2D a = all[i], b = all[j];
					if (!(a.isTrigger || b.isTrigger) || (a.GetComponentInParent<Rigidbody2D>() == null && b.GetComponentInParent<Rigidbody2D>() == null))
						continue;
					if (!Overlap(Box(a), Box(b)))
						continue;
					var pair = touching.Contains((b, a)) ? (b, a) : (a, b);
					now.Add(pair);
					if (!touching.Contains(pair))
						Send("OnTriggerEnter2D", a, b);
				}
			foreach (var pair in touching)
				if (!now.Contains(pair) && pair.Item1 && pair.Item2)
					Send("OnTriggerExit2D", pair.Item1, pair.Item2);
			touching = now;
		}

		static void Send(string message, Collider2D a, Collider2D b)
		{
			a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
			b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>min x, min y, max x, max y in world space.</summary>
		static Vector4 Box(Collider2D c)
		{
			Vector2 half = c is BoxCollider2D box ? box.size * 0.5f : Vector2.zero;
			Vector4 r = new Vector4(float.MaxValue, float.MaxValue, float.MinValue, float.MinValue);
			foreach (Vector2 corner in new[] { new Vector2(-1, -1), new Vector2(-1, 1), new Vector2(1, -1), new Vector2(1, 1) })
			{
				Vector3 p = c.transform.TransformPoint(new Vector3(c.offset.x + corner.x * half.x, c.offset.y + corner.y * half.y, 0));
				r = new Vector4(Mathf.Min(r.x, p.x), Mathf.Min(r.y, p.y), Mathf.Max(r.z, p.x), Mathf.Max(r.w, p.y));
			}
			return r;
		}

		static bool Overlap(Vector4 a, Vector4 b)
		{
			return a.x <= b.z && b.x <= a.z && a.y <= b.w && b.y <= a.w;
		}
	}
}
