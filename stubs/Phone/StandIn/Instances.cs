// The stand-in's own helper (no phone type): keeps the live instances of a device class, so a reading from the host reaches each one.
using System;
using System.Collections.Generic;

namespace StandIn
{
	internal static class Instances<T> where T : class
	{
		static readonly List<WeakReference<T>> all = new List<WeakReference<T>>();

		internal static void Add(T item)
		{
			lock (all) all.Add(new WeakReference<T>(item));
		}

		internal static List<T> Live()
		{
			var live = new List<T>();
			lock (all)
			{
				all.RemoveAll(w => !w.TryGetTarget(out _));
				foreach (var w in all) if (w.TryGetTarget(out T t)) live.Add(t);
			}
			return live;
		}
	}
}
