// Stands in for Silverlight's Dispatcher, DispatcherTimer and DispatcherSynchronizationContext: one UI thread
// whose queue and timers run only when the host pumps it (Run for a while).
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace System.Windows.Threading
{
	public sealed class Dispatcher
	{
		internal static readonly Dispatcher UI = new Dispatcher();

		readonly object gate = new object();
		readonly Queue<Action> queue = new Queue<Action>();
		internal readonly List<DispatcherTimer> Timers = new List<DispatcherTimer>();
		readonly AutoResetEvent wake = new AutoResetEvent(false);
		readonly Stopwatch clock = Stopwatch.StartNew();
		readonly SynchronizationContext context;
		Thread thread;

		Dispatcher() { context = new DispatcherSynchronizationContext(this); }

		internal TimeSpan Now => clock.Elapsed;

		/// <summary>
		/// Returns nothing here; Silverlight's BeginInvoke returns a DispatcherOperation and also
		/// has an overload that takes any Delegate with arguments.
		/// </summary>
		public void BeginInvoke(Action a)
		{
			lock (gate)
				queue.Enqueue(a);
			wake.Set();
		}

		internal void Wake() => wake.Set();

		public bool CheckAccess() => thread == Thread.CurrentThread;

		// The calling thread becomes the UI thread; async completions started on it post back here.
		internal void BindToCurrentThread()
		{
			thread = Thread.CurrentThread;
			SynchronizationContext.SetSynchronizationContext(context);
		}

		// The host's part: keeps the UI thread running for the given time (work posted meanwhile runs at once).
		public void Run(TimeSpan duration)
		{
			BindToCurrentThread();
			TimeSpan end = Now + duration;
			while (true)
			{
				RunReady();
				TimeSpan left = end - Now;
				if (left <= TimeSpan.Zero)
					return;
				lock (Timers)
					foreach (DispatcherTimer t in Timers)
						if (t.Due - Now < left)
							left = t.Due - Now;
				if (left > TimeSpan.Zero)
					wake.WaitOne(left);
			}
		}

		void RunReady()
		{
			var ticked = new HashSet<DispatcherTimer>();
			while (true)
			{
				Action next = null;
				lock (gate)
					if (queue.Count > 0)
						next = queue.Dequeue();
				if (next == null)
					lock (Timers)
						foreach (DispatcherTimer t in Timers)
							if (t.Due <= Now && ticked.Add(t))
							{
								t.Due = Now + t.Interval;
								next = t.RaiseTick;
								break;
							}
				if (next == null)
					return;
				try
				{
					next();
				}
				catch (Exception e) when (Application.Current != null && Application.Current.OnUnhandledException(e))
				{
				}
			}
		}
	}

	public class DispatcherTimer
	{
		internal TimeSpan Due;

		public TimeSpan Interval { get; set; }
		public bool IsEnabled { get; private set; }
		public event EventHandler Tick;

		public void Start()
		{
			Dispatcher d = Dispatcher.UI;
			Due = d.Now + Interval;
			lock (d.Timers)
				if (!IsEnabled)
					d.Timers.Add(this);
			IsEnabled = true;
			d.Wake();
		}

		public void Stop()
		{
			lock (Dispatcher.UI.Timers)
				Dispatcher.UI.Timers.Remove(this);
			IsEnabled = false;
		}

		internal void RaiseTick() => Tick?.Invoke(this, EventArgs.Empty);
	}

	public class DispatcherSynchronizationContext : SynchronizationContext
	{
		readonly Dispatcher dispatcher;

		public DispatcherSynchronizationContext(Dispatcher dispatcher) { this.dispatcher = dispatcher; }

		public override void Post(SendOrPostCallback d, object state) => dispatcher.BeginInvoke(() => d(state));

		public override void Send(SendOrPostCallback d, object state)
		{
			if (dispatcher.CheckAccess())
				d(state);
			else
			{
				using (var done = new ManualResetEventSlim())
				{
					dispatcher.BeginInvoke(() => { try { d(state); } finally { done.Set(); } });
					done.Wait();
				}
			}
		}

		public override SynchronizationContext CreateCopy() => this;
	}
}
