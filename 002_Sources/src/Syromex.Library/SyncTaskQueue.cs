using System;
using System.Collections.Generic;
using System.Threading;
using ZALRELIN.Device;

namespace Syromex.Library
{
	public class SyncTaskQueue : IDisposable
	{
		private int suspendLevel;

		private int batchSize;

		private Queue<SyncTaskQueue.PendingItem> pendingItems;

		private Queue<SyncTaskQueue.Batch> batches;

		private object queueLock = new object();

		private object batchLock = new object();

		private ICollection<IAsyncTask> currentItems;

		private AsyncTask deferredTask;

		private Timer delayTimer;

		private AsyncTask runningTask;

		private bool flushScheduled;

		private PostponableTimer flushDelay;

		private USK processBatchHandler;

		private USK batchFinishedHandler;

		public event USK ProcessBatch
		{
			add
			{
				USK current = this.processBatchHandler;
				USK previous;
				do
				{
					previous = current;
					current = Interlocked.CompareExchange<USK>(ref this.processBatchHandler, CIL.I(Delegate.Combine(previous, value)), current);
				}
				while (current != previous);
			}
			remove
			{
				USK current = this.processBatchHandler;
				USK previous;
				do
				{
					previous = current;
					current = Interlocked.CompareExchange<USK>(ref this.processBatchHandler, CIL.I(Delegate.Remove(previous, value)), current);
				}
				while (current != previous);
			}
		}

		public event USK BatchFinished
		{
			add
			{
				USK current = this.batchFinishedHandler;
				USK previous;
				do
				{
					previous = current;
					current = Interlocked.CompareExchange<USK>(ref this.batchFinishedHandler, CIL.I(Delegate.Combine(previous, value)), current);
				}
				while (current != previous);
			}
			remove
			{
				USK current = this.batchFinishedHandler;
				USK previous;
				do
				{
					previous = current;
					current = Interlocked.CompareExchange<USK>(ref this.batchFinishedHandler, CIL.I(Delegate.Remove(previous, value)), current);
				}
				while (current != previous);
			}
		}

		public SyncTaskQueue()
		{
			this.pendingItems = new Queue<SyncTaskQueue.PendingItem>();
		}

		~SyncTaskQueue()
		{
			this.Dispose(false);
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			this.Abort();
		}

		public int Suspend()
		{
			object obj = this.queueLock;
			int result;
			lock (obj)
			{
				this.suspendLevel++;
				result = this.suspendLevel;
			}
			return result;
		}

		public void Abort()
		{
			AsyncTask task = this.runningTask;
			if (task != null)
			{
				task.Cancel();
			}
			task = this.deferredTask;
			if (task != null)
			{
				task.Cancel();
			}
			object obj = this.queueLock;
			lock (obj)
			{
				this.RemoveFromLevel(this.suspendLevel);
				this.suspendLevel--;
			}
		}

		public IAsyncTask Resume(SyncCompletedHandler completed, object state)
		{
			return this.Resume(-1, completed, state);
		}

		public IAsyncTask Resume(int size, SyncCompletedHandler completed, object state)
		{
			object obj = this.queueLock;
			IAsyncTask result;
			lock (obj)
			{
				this.batchSize = size;
				this.suspendLevel--;
				result = this.FlushCore(completed, state, 0);
			}
			return result;
		}

		private IAsyncTask StartProcessing(SyncCompletedHandler completed, object state, int delay)
		{
			object obj = this.queueLock;
			IAsyncTask result;
			lock (obj)
			{
				if (this.pendingItems.Count > 0)
				{
					if (this.runningTask == null || this.runningTask.ZF)
					{
						AsyncTask task = new AsyncTask(StringTable.Get(17200), new USK(this.ProcessBatches), null, completed, state);
						this.runningTask = task;
					}
					Timer timer = this.delayTimer;
					if (timer != null)
					{
						timer.Dispose();
						this.delayTimer = null;
					}
					if (delay > 0)
					{
						this.delayTimer = new Timer(new TimerCallback(this.OnDelayElapsed), this.runningTask, delay, -1);
					}
					else
					{
						this.OnDelayElapsed(this.runningTask);
					}
					result = this.runningTask;
				}
				else
				{
					if (this.deferredTask != null)
					{
						this.deferredTask.SE(UAL.I);
						this.deferredTask.Dispose();
						this.deferredTask = null;
					}
					ResultTask finished = new ResultTask(true, string.Empty, completed, state);
					finished.Start();
					result = finished;
				}
			}
			return result;
		}

		private void OnDelayElapsed(object state)
		{
			object obj = this.queueLock;
			lock (obj)
			{
				Timer timer = this.delayTimer;
				if (timer != null)
				{
					timer.Dispose();
				}
				this.delayTimer = null;
				if (this.batches == null)
				{
					this.batches = new Queue<SyncTaskQueue.Batch>();
				}
				Queue<SyncTaskQueue.PendingItem> queue = null;
				object obj2 = this.queueLock;
				lock (obj2)
				{
					queue = this.pendingItems;
					this.pendingItems = new Queue<SyncTaskQueue.PendingItem>();
				}
				object obj3 = this.batchLock;
				lock (obj3)
				{
					this.batches.Enqueue(new SyncTaskQueue.Batch(queue, this.deferredTask, this.batchSize));
					this.deferredTask = null;
				}
			}
			IIL.I(state).Start();
		}

		public IAsyncTask Flush(SyncCompletedHandler completed, object state)
		{
			return this.FlushCore(completed, state, 0);
		}

		private IAsyncTask FlushCore(SyncCompletedHandler completed, object state, int delay)
		{
			IAsyncTask result;
			if (this.suspendLevel == 0)
			{
				result = this.StartProcessing(completed, state, delay);
			}
			else
			{
				if (this.deferredTask == null || this.deferredTask.IsCompleted)
				{
					this.deferredTask = new AsyncTask(completed, state);
					this.deferredTask.XF = false;
				}
				result = this.deferredTask;
			}
			return result;
		}

		public IAsyncTask GetRunningTask(SyncCompletedHandler completed, object state)
		{
			object obj = this.queueLock;
			IAsyncTask result;
			lock (obj)
			{
				if (this.runningTask != null)
				{
					result = this.runningTask;
					return result;
				}
			}
			result = null;
			return result;
		}

		private bool ProcessBatches(AsyncTask task, object state)
		{
			bool success = true;
			SyncTaskQueue.Batch batch = null;
			object obj = this.queueLock;
			lock (obj)
			{
				if (this.batches.Count > 0)
				{
					batch = this.batches.Dequeue();
				}
			}
			if (batch != null)
			{
				try
				{
					Queue<SyncTaskQueue.PendingItem> queue = batch.Items;
					int limit = batch.Size;
					while (queue != null && queue.Count > 0)
					{
						bool batchResult = false;
						ICollection<IAsyncTask> processed = null;
						object obj2 = this.batchLock;
						lock (obj2)
						{
							List<IAsyncTask> items = new List<IAsyncTask>();
							if (limit > 0)
							{
								int count = Math.Min(limit, queue.Count);
								int taken = 0;
								while (taken < count && queue.Count > 0)
								{
									SyncTaskQueue.PendingItem pending = queue.Dequeue();
									int weight = this.CountItems(pending.QueuedTask);
									items.Add(pending.QueuedTask);
									taken += weight;
								}
							}
							else
							{
								foreach (SyncTaskQueue.PendingItem current in queue)
								{
									items.Add(current.QueuedTask);
								}
								queue = null;
							}
							processed = (this.currentItems = items);
						}
						batchResult = this.OnProcessBatch(task, state);
						success &= batchResult;
						if (processed != null)
						{
							foreach (IAsyncTask item in processed)
							{
								AsyncTask itemTask = IIL.I(item);
								success &= itemTask.VF(batchResult, task.IsCancelled, task.ErrorCode, task.ErrorText, task.Error);
							}
						}
					}
				}
				finally
				{
					this.OnBatchFinished(task, state);
					object obj3 = this.batchLock;
					lock (obj3)
					{
						this.currentItems = null;
					}
					if (batch.DeferredTask != null)
					{
						batch.DeferredTask.SE(task);
						batch.DeferredTask.Dispose();
						batch.DeferredTask = null;
					}
				}
			}
			object obj4 = this.queueLock;
			lock (obj4)
			{
				this.runningTask = null;
			}
			return success;
		}

		private int CountItems(IAsyncTask item)
		{
			int count = 0;
			NGK node = GIL.I(item);
			if (node != null)
			{
				if (node.LB)
				{
					count++;
				}
			}
			CGK group = DIL.I(item);
			if (group != null)
			{
				foreach (IAsyncTask child in group.GE)
				{
					count += this.CountItems(child);
				}
			}
			return count;
		}

		private bool OnProcessBatch(AsyncTask task, object state)
		{
			bool result = true;
			USK handler = this.processBatchHandler;
			if (handler != null)
			{
				result = handler(task, state);
			}
			return result;
		}

		private bool OnBatchFinished(AsyncTask task, object state)
		{
			bool result = true;
			USK handler = this.batchFinishedHandler;
			if (handler != null)
			{
				result = handler(task, state);
			}
			return result;
		}

		public void Enqueue(AsyncTask task)
		{
			if (task != null)
			{
				object obj = this.queueLock;
				lock (obj)
				{
					task.XF();
					task.Canceling += new EventHandler(this.OnTaskCanceling);
					this.pendingItems.Enqueue(new SyncTaskQueue.PendingItem(this.suspendLevel, task));
				}
			}
		}

		public void EnqueueAndFlush(AsyncTask task)
		{
			if (task != null)
			{
				this.Enqueue(task);
				if (!this.IsSuspended)
				{
					SynchronizationContext current = SynchronizationContext.Current;
					if (current != null)
					{
						if (!this.flushScheduled)
						{
							task.StateChanged -= new EventHandler(this.OnTaskStateChanged);
							task.StateChanged += new EventHandler(this.OnTaskStateChanged);
							this.flushScheduled = true;
							current.Post(new SendOrPostCallback(this.FlushPending), MXK.I);
						}
					}
					else if (this.flushDelay != null)
					{
						this.flushDelay.Postpone();
					}
					else
					{
						this.flushScheduled = true;
						this.flushDelay = new PostponableTimer(500, new WaitCallback(this.FlushPending), MXK.I);
					}
				}
			}
		}

		private void OnTaskStateChanged(object sender, EventArgs e)
		{
			if (this.flushScheduled)
			{
				this.FlushPending(MXK.I);
			}
		}

		private void FlushPending(object state)
		{
			this.flushDelay = null;
			this.flushScheduled = false;
			if (this.suspendLevel == 0)
			{
				this.StartProcessing(null, null, 0);
			}
		}

		private void OnTaskCanceling(object sender, EventArgs e)
		{
			if (this.runningTask == null || !this.runningTask.ZF)
			{
				AsyncTask task = EIL.I(sender);
				if (task != null)
				{
					this.Remove(task);
				}
			}
		}

		public bool Remove(AsyncTask task)
		{
			bool result = false;
			object obj = this.queueLock;
			lock (obj)
			{
				Queue<SyncTaskQueue.PendingItem> queue = new Queue<SyncTaskQueue.PendingItem>();
				while (this.pendingItems.Count > 0)
				{
					SyncTaskQueue.PendingItem pending = this.pendingItems.Dequeue();
					if ((object)pending.QueuedTask != (object)task)
					{
						queue.Enqueue(pending);
					}
					else
					{
						result = true;
					}
				}
				this.pendingItems = queue;
			}
			return result;
		}

		public void Clear()
		{
			object obj = this.queueLock;
			lock (obj)
			{
				this.pendingItems.Clear();
			}
		}

		public void RemoveFromLevel(int level)
		{
			object obj = this.queueLock;
			lock (obj)
			{
				SyncTaskQueue.PendingItem[] items = this.pendingItems.ToArray();
				this.pendingItems.Clear();
				for (int i = 0; i < items.Length; i++)
				{
					SyncTaskQueue.PendingItem pending = items[i];
					if (pending.Level < level)
					{
						this.pendingItems.Enqueue(pending);
					}
					else
					{
						break;
					}
				}
			}
		}

		public int PendingCount
		{
			get
			{
				object obj = this.queueLock;
				int count;
				lock (obj)
				{
					count = this.pendingItems.Count;
				}
				return count;
			}
		}

		public bool IsSuspended
		{
			get
			{
				return this.suspendLevel > 0;
			}
		}

		public int ProcessingCount
		{
			get
			{
				object obj = this.batchLock;
				lock (obj)
				{
					ICollection<IAsyncTask> collection = this.currentItems;
					if (collection != null)
					{
						int count = collection.Count;
						return count;
					}
				}
				return 0;
			}
		}

		public ICollection<IAsyncTask> ProcessingItems
		{
			get
			{
				return this.currentItems;
			}
		}

		public ICollection<T> GetProcessingItems<T>() where T : class, IAsyncTask
		{
			List<T> list = new List<T>();
			ICollection<IAsyncTask> collection = this.currentItems;
			if (collection != null)
			{
				foreach (IAsyncTask current in collection)
				{
					this.CollectItems<T>(current, list);
				}
			}
			return list;
		}

		private void CollectItems<T>(IAsyncTask item, List<T> result) where T : class
		{
			T match = item as T;
			if (match != null)
			{
				result.Add(match);
			}
			CGK group = DIL.I(item);
			if (group != null)
			{
				foreach (IAsyncTask child in group.GE)
				{
					this.CollectItems<T>(child, result);
				}
			}
		}

		private class PendingItem
		{
			public int Level;

			public AsyncTask QueuedTask;

			public PendingItem(int level, AsyncTask task)
			{
				this.Level = level;
				this.QueuedTask = task;
			}
		}

		private class Batch
		{
			public Queue<SyncTaskQueue.PendingItem> Items;

			public AsyncTask DeferredTask;

			public int Size;

			public Batch(Queue<SyncTaskQueue.PendingItem> items, AsyncTask deferredTask, int size)
			{
				this.Items = items;
				this.DeferredTask = deferredTask;
				this.Size = size;
			}
		}
	}
}
