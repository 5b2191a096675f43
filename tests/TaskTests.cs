using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Syromex.Library;
using Xunit;
using ZALRELIN.Common;
using ZALRELIN.Device;

namespace Syromex.Library.Tests
{
    internal sealed class Step : IAsyncTaskStepEventArgs
    {
        public string Name;
        public bool Cancel { get; set; }
    }

    /// <summary>A task whose work is given by the test, as a program's task class would give it.</summary>
    internal sealed class WorkTask : AsyncTask
    {
        private readonly Func<WorkTask, bool> work;

        public WorkTask(Func<WorkTask, bool> work, SyncCompletedHandler completed = null, object userState = null)
            : base(completed, userState)
        {
            this.work = work;
        }

        protected override bool OnWork(object state)
        {
            return work(this);
        }

        public void Report(IAsyncTaskStepEventArgs step)
        {
            OnStepChanged(step);
        }
    }

    public class AsyncTaskTests
    {
        [Fact]
        public void RunsInTheBackgroundWithProgressStepsAndCompletion()
        {
            var worker = -1;
            var progress = new List<int>();
            var steps = new List<string>();
            SyncCompletedEventArgs completed = null;
            var done = new ManualResetEvent(false);
            var task = new WorkTask(t =>
            {
                worker = Thread.CurrentThread.ManagedThreadId;
                t.Report(new Step { Name = "read" });
                t.OnProgress(40);
                t.Report(new Step { Name = "write" });
                t.OnProgress(100);
                t.Result = "result";
                t.ErrorCode = 7;
                return true;
            }, (sender, e) => { completed = e; done.Set(); }, "state");
            task.ProgressChanged += (s, e) => progress.Add(e.ProgressPercentage);
            task.StepChanged += (s, e) => steps.Add(((Step)e).Name);
            var executing = false;
            task.Executing += (s, e) => executing = true;
            var states = new List<AsyncTaskRunState>();
            task.StateChanged += (s, e) => states.Add(((AsyncTaskBase)s).State);

            Assert.Equal(AsyncTaskRunState.Created, task.State);
            Assert.Same(task, task.Start(ExpectTaskState.Running));
            Assert.NotEqual(AsyncTaskRunState.Waiting, task.State);
            Assert.True(task.Wait(5000));
            Assert.True(done.WaitOne(5000));

            Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, worker);
            Assert.True(executing);
            Assert.Equal(new List<AsyncTaskRunState> { AsyncTaskRunState.Waiting, AsyncTaskRunState.Running, AsyncTaskRunState.Completed }, states);
            Assert.Equal(new[] { 40, 100 }, progress);
            Assert.Equal(new[] { "read", "write" }, steps);
            Assert.Equal(AsyncTaskStatus.Succeeded, completed.Status);
            Assert.Equal("result", completed.Result);
            Assert.Equal(7, completed.ErrorCode);
            Assert.Equal("state", completed.UserState);
            Assert.Same(task, completed.Task);
            Assert.True(task.IsCompletedSuccessfully);
            Assert.Equal(AsyncTaskRunState.Completed, task.State);
            Assert.Equal(100, task.Progress);
            Assert.Equal(AsyncTaskStatus.Succeeded, task.WaitResult(0).Status);
        }

        [Fact]
        public void FailingOrThrowingWorkCompletesAsFailed()
        {
            var failed = new WorkTask(t => { t.ErrorText = "disk full"; t.ErrorCode = 28; return false; });
            failed.Start();
            var result = failed.WaitResult(5000);
            Assert.Equal(AsyncTaskStatus.Failed, result.Status);
            Assert.Equal("disk full", result.ErrorText);
            Assert.Equal(28, result.ErrorCode);
            Assert.True(failed.IsFailed);

            var thrown = new WorkTask(t => { throw new InvalidOperationException("broken"); });
            IAsyncTaskCompletedEventArgs asyncResult = null;
            thrown.AsyncCompleted += (s, e) => asyncResult = e;
            thrown.Start();
            result = thrown.WaitResult(5000);
            Assert.Equal(AsyncTaskStatus.Failed, result.Status);
            Assert.Equal("broken", result.ErrorText);
            Assert.IsType<InvalidOperationException>(result.Error);
            Assert.Equal(AsyncTaskStatus.Failed, asyncResult.Status);
        }

        [Fact]
        public void CancelsWaitingRunningAndByStep()
        {
            var started = new ManualResetEvent(false);
            var running = new WorkTask(t =>
            {
                started.Set();
                while (!t.IsCancelled) Thread.Sleep(5);
                return false;
            });
            var canceling = 0;
            running.Canceling += (s, e) => canceling++;
            running.Start();
            Assert.True(started.WaitOne(5000));
            Assert.Equal(AsyncTaskStatus.Pending, running.WaitResult(50).Status);
            running.Cancel();
            Assert.True(SpinWait.SpinUntil(() => running.IsCompleted, 5000));
            Assert.Equal(AsyncTaskStatus.Cancelled, running.Status);
            Assert.True(running.WaitResult(0).Cancelled);
            Assert.Equal(1, canceling);

            var waiting = new WorkTask(t => true);
            waiting.Cancel();
            Assert.True(SpinWait.SpinUntil(() => waiting.IsCompleted, 5000));
            Assert.True(waiting.IsCancelled);

            var stepped = new WorkTask(t => { t.Report(new Step { Name = "stop", Cancel = true }); return true; });
            stepped.Start();
            Assert.True(SpinWait.SpinUntil(() => stepped.IsCompleted, 5000));
            Assert.Equal(AsyncTaskStatus.Cancelled, stepped.Status);

            var locked = new WorkTask(t => true);
            locked.LockCancel();
            locked.Cancel();
            Assert.False(locked.IsCancelled);
            locked.UnlockCancel(true);
            Assert.True(locked.IsCancelled);
        }

        [Fact]
        public void NewTaskRunsAWorkerAndExecuteTaskRunsASubTask()
        {
            var sub = new WorkTask(t => { t.OnProgress(50); t.Result = 3; return true; });
            var progress = new List<int>();
            var outer = AsyncTask.NewTask<int, string>("outer", (task, number, text) =>
            {
                task.Result = text + number;
                return task.ExecuteTask(sub);
            }, 4, "n", null, null);
            outer.ProgressChanged += (s, e) => progress.Add(e.ProgressPercentage);
            outer.Start();
            Assert.True(outer.Wait(5000));
            Assert.Equal("n4", outer.Result);
            Assert.Equal("outer", outer.Key);
            Assert.Equal(new[] { 50, 100 }, progress);
            Assert.True(sub.IsCompletedSuccessfully);

            var failing = new WorkTask(t => { t.ErrorText = "no smtp"; return false; });
            var parent = AsyncTask.NewTask<IAsyncTask, int>("parent", (task, child, unused) => task.ExecuteTask(child), failing, 0, null, null);
            parent.Start();
            var result = parent.WaitResult(5000);
            Assert.Equal(AsyncTaskStatus.Failed, result.Status);
            Assert.Equal("no smtp", result.ErrorText);

            var endless = new WorkTask(t => { while (!t.IsCancelled) Thread.Sleep(5); return false; });
            var holder = AsyncTask.NewTask<IAsyncTask, int>("holder", (task, child, unused) => task.ExecuteTask(child), endless, 0, null, null);
            holder.Start();
            Assert.True(SpinWait.SpinUntil(() => endless.State == AsyncTaskRunState.Running, 5000));
            holder.Cancel();
            Assert.True(SpinWait.SpinUntil(() => holder.IsCompleted, 5000));
            Assert.True(endless.IsCancelled);
        }
    }

    public class SchedulerTests
    {
        public SchedulerTests()
        {
            ThreadPool.SetMinThreads(16, 16);
        }

        private static WorkTask Sleeper(List<int> log, int id, int[] running, int[] peak)
        {
            return new WorkTask(t =>
            {
                var now = Interlocked.Increment(ref running[0]);
                lock (log)
                {
                    peak[0] = Math.Max(peak[0], now);
                    log.Add(id);
                }
                Thread.Sleep(100);
                Interlocked.Decrement(ref running[0]);
                return true;
            });
        }

        [Fact]
        public void ParallelSchedulerRunsAtMostMaxParallelAndAllComplete()
        {
            var log = new List<int>();
            int[] running = { 0 }, peak = { 0 };
            var queue = new ParallelAsyncTaskScheduler(2);
            Assert.Equal(2, queue.MaxParallelTaskCount);
            var tasks = Enumerable.Range(0, 6).Select(i => Sleeper(log, i, running, peak)).ToList();
            foreach (var task in tasks) Assert.True(queue.Add(task));
            Assert.Same(tasks[3], queue.Find<WorkTask>(t => t == tasks[3]));
            tasks[0].Start();
            Assert.True(AsyncTask.WaitAll(tasks.ToArray(), 10000));
            Assert.Equal(2, peak[0]);
            Assert.Equal(6, log.Count);
            Assert.All(tasks, t => Assert.True(t.IsCompletedSuccessfully));
            Assert.True(SpinWait.SpinUntil(() => queue.CurrentThreadCount == 0, 2000));
            Assert.Throws<ArgumentOutOfRangeException>(() => queue.MaxParallelTaskCount = 0);
        }

        [Fact]
        public void ParallelSchedulerRunsOneAtATimeSynchronouslyAndSkipsRemovedTasks()
        {
            var log = new List<int>();
            int[] running = { 0 }, peak = { 0 };
            var queue = new ParallelAsyncTaskScheduler(1);
            var tasks = Enumerable.Range(0, 3).Select(i => Sleeper(log, i, running, peak)).ToList();
            var download = new DownloadFileTask(LocalHttpServer.NewFolder(), "never.bin", "http://localhost/never.bin", string.Empty, ZALRELIN.Tasks.Download.DownloadFileExistBehavior.Replace, null);
            Assert.True(queue.Add(download));
            foreach (var task in tasks) Assert.True(queue.Add(task));
            Assert.True(queue.Remove(tasks[1]));
            download.Failed();
            Assert.False(queue.Remove(tasks[1]));
            Assert.True(queue.RunNext(true));
            Assert.Equal(new[] { 0, 2 }, log);
            Assert.Equal(0, queue.CurrentThreadCount);
            Assert.False(tasks[1].IsCompleted);
            Assert.Null(queue.Find<WorkTask>(t => true));
        }

        [Fact]
        public void SequentialSchedulerRunsTasksOneAtATimeInQueueOrder()
        {
            var log = new List<int>();
            int[] running = { 0 }, peak = { 0 };
            var queue = new SequentialAsyncTaskScheduler();
            var tasks = Enumerable.Range(0, 5).Select(i => Sleeper(log, i, running, peak)).ToList();
            queue.Suspend();
            foreach (var task in tasks) Assert.True(queue.Add(task));
            Assert.True(queue.Remove(tasks[2]));
            Assert.Same(tasks[4], queue.Find<WorkTask>(t => t == tasks[4]));
            var other = new ResultTask(true, "other");
            Assert.True(queue.Add(other));
            Assert.Null(queue.Find<WorkTask>(t => t.IsCompleted));
            Assert.True(queue.Remove(other));
            queue.Resume();
            Assert.True(AsyncTask.WaitAll(new IAsyncTask[] { tasks[0], tasks[1], tasks[3], tasks[4] }, 10000));
            Assert.Equal(new[] { 0, 1, 3, 4 }, log);
            Assert.Equal(1, peak[0]);
            Assert.False(tasks[2].IsCompleted);
            Assert.True(SpinWait.SpinUntil(() => queue.CurrentTask == null, 2000));
        }

        [Fact]
        public void CancellingAllClearsTheQueue()
        {
            var started = new ManualResetEvent(false);
            var queue = new ParallelAsyncTaskScheduler(1);
            var first = new WorkTask(t => { started.Set(); while (!t.IsCancelled) Thread.Sleep(5); return false; });
            var second = new WorkTask(t => true);
            queue.Add(first);
            queue.Add(second);
            first.Start();
            Assert.True(started.WaitOne(5000));
            queue.CancelAll();
            Assert.True(SpinWait.SpinUntil(() => first.IsCompleted, 5000));
            Assert.Equal(AsyncTaskStatus.Cancelled, first.Status);
            Thread.Sleep(100);
            Assert.False(second.IsCompleted);
        }
    }

    public class TaskSetTests
    {
        public TaskSetTests()
        {
            ThreadPool.SetMinThreads(16, 16);
        }

        [Fact]
        public void TaskSequenceRunsASetInSequenceWithProgressShares()
        {
            var order = new List<string>();
            IAsyncTask a = new WorkTask(t => { order.Add("a"); t.OnProgress(100); return true; });
            IAsyncTask b = new WorkTask(t => { order.Add("b"); return false; });
            IAsyncTask c = new WorkTask(t => { order.Add("c"); t.OnProgress(50); return true; });
            var asyncCompleted = 0;
            var itemCompleted = 0;
            var set = new TaskSequence(null, (SyncCompletedHandler)null, (s, e) => Interlocked.Increment(ref itemCompleted), null);
            var set2 = new TaskSequence(null, (IAsyncTaskCompletedEventHandler)((s, e) => Interlocked.Increment(ref asyncCompleted)), null);
            set.Add(new List<IAsyncTask> { a, b, c });
            var progress = new List<int>();
            set.ProgressChanged += (s, e) => progress.Add(e.ProgressPercentage);
            set.Start();
            Assert.False(set.Wait(5000));
            Assert.Equal(new[] { "a", "b", "c" }, order);
            Assert.Equal(100, set.Progress);
            Assert.Equal(new[] { 33, 34, 68, 84, 100 }, progress);
            Assert.Equal(2, set.SucceededCount);
            Assert.Equal(1, set.FailuredCount);
            Assert.Equal(3, set.Tasks.Count);
            Assert.True(set.IsFailed);
            Assert.True(SpinWait.SpinUntil(() => itemCompleted == 3, 2000));

            set2.Add(new WorkTask(t => true));
            set2.Add(new WorkTask(t => true));
            set2.Start();
            Assert.True(set2.Wait(5000));
            Thread.Sleep(100);
            Assert.Equal(2, asyncCompleted);
            Assert.Equal(2, set2.SucceededCount);
        }

        [Fact]
        public void TaskJoinWaitsForAllAndForTheFirst()
        {
            var fast = new WorkTask(t => { t.Result = "fast"; return true; });
            var slow = new WorkTask(t => { Thread.Sleep(300); t.Result = "slow"; return true; });
            var bad = new WorkTask(t => { Thread.Sleep(100); t.ErrorText = "bad"; t.ErrorCode = 5; return false; });
            foreach (var t in new[] { fast, slow, bad }) t.Start();

            var all = new TaskJoin(new IAsyncTask[] { fast, slow }, TaskJoin.JoinSemantic.All, null, null, null);
            all.Start();
            Assert.True(all.Wait(5000));
            Assert.True(slow.IsCompleted);
            Assert.Equal(2, all.Tasks.Count);

            var allWithBad = new TaskJoin(new IAsyncTask[] { fast, bad }, TaskJoin.JoinSemantic.All, null, null, null);
            allWithBad.Start();
            Assert.True(SpinWait.SpinUntil(() => allWithBad.IsCompleted, 5000));
            Assert.False(allWithBad.IsCompletedSuccessfully);

            var gate = new ManualResetEvent(false);
            var first = new WorkTask(t => { t.Result = 1; return true; });
            var later = new WorkTask(t => gate.WaitOne(5000));
            first.Start();
            later.Start();
            var race = new TaskJoin(new IAsyncTask[] { later, first }, TaskJoin.JoinSemantic.Designated, first, null, null);
            race.Start();
            Assert.True(SpinWait.SpinUntil(() => race.IsCompleted, 5000));
            Assert.True(race.IsCompletedSuccessfully);
            Assert.Equal(1, race.Result);
            var firstOnly = new TaskJoin(new IAsyncTask[] { later, first }, TaskJoin.JoinSemantic.Designated, null, null, null);
            firstOnly.Start();
            Assert.True(SpinWait.SpinUntil(() => firstOnly.IsCompleted, 5000));
            Assert.Equal(1, firstOnly.Result);
            Assert.False(later.IsCompleted);
            gate.Set();

            var badFirst = new WorkTask(t => { t.ErrorText = "lost"; t.ErrorCode = 9; return false; });
            var hold = new ManualResetEvent(false);
            var other = new WorkTask(t => hold.WaitOne(5000));
            badFirst.Start();
            other.Start();
            var notDesignated = new TaskJoin(new IAsyncTask[] { badFirst, other }, TaskJoin.JoinSemantic.NotDesignated, other, null, null);
            notDesignated.Start();
            var result = notDesignated.WaitResult(5000);
            Assert.Equal(AsyncTaskStatus.Failed, result.Status);
            Assert.Equal("lost", result.ErrorText);
            Assert.Equal(9, result.ErrorCode);
            hold.Set();

            Assert.Null(AsyncTask.WaitAny(new IAsyncTask[] { new WorkTask(t => true) }, 50));
        }

        [Fact]
        public void ExtensionsReadResultAndErrorCode()
        {
            var task = new WorkTask(t => { t.Result = 42; t.ErrorCode = 3; return true; });
            task.Start();
            Assert.Equal(42, AsyncTaskExtensions.GetResult(task, 5000));
            Assert.Equal(3, AsyncTaskExtensions.GetErrorCode(task, 5000));
        }
    }

    public class ProcessTaskTests
    {
        [Fact]
        public void RunsAProcessAndReadsItsLinesAndExitCode()
        {
            var info = new ProcessStartInfo("/bin/sh", "-c \"echo one; echo two; echo oops 1>&2; exit 3\"");
            var lines = new List<string>();
            var task = new ProcessTask(info, null, "state");
            task.ReadLine += (s, e) => { lock (lines) lines.Add(e.Line); Assert.Equal("state", e.UserState); };
            Assert.True(task.HasReadLineHandler);
            task.Start();
            var result = task.WaitResult(10000);
            Assert.Equal(AsyncTaskStatus.Failed, result.Status);
            Assert.Equal(3, task.ExitCode);
            Assert.Equal(3, result.ErrorCode);
            Assert.Equal("oops" + Environment.NewLine, result.ErrorText);
            Assert.Equal("one" + Environment.NewLine + "two" + Environment.NewLine, task.Result);
            lines.Sort();
            Assert.Equal(new[] { "one", "oops", "two" }, lines);

            var ok = new ProcessTask(new ProcessStartInfo("/bin/sh", "-c \"exit 0\""), null, null);
            ok.Start();
            Assert.True(ok.Wait(10000));
            Assert.Equal(0, ok.ExitCode);
        }

        [Fact]
        public void CancellingKillsTheProcess()
        {
            var task = new ProcessTask(new ProcessStartInfo("/bin/sleep", "30"), null, null);
            task.Start(ExpectTaskState.Running);
            Thread.Sleep(200);
            var watch = Stopwatch.StartNew();
            task.Cancel();
            Assert.True(SpinWait.SpinUntil(() => task.IsCompleted, 5000));
            Assert.True(watch.ElapsedMilliseconds < 5000);
            Assert.Equal(AsyncTaskStatus.Cancelled, task.Status);
        }
    }

    public class TimerAndArgsTests
    {
        public TimerAndArgsTests()
        {
            ThreadPool.SetMinThreads(16, 16);
        }

        [Fact]
        public void PostponableTimerCallsBackOnceAndPostponingMovesTheCall()
        {
            var calls = new List<long>();
            var watch = Stopwatch.StartNew();
            var timer = new PostponableTimer(300, state => { lock (calls) calls.Add(watch.ElapsedMilliseconds); Assert.Equal("s", state); }, "s");
            Thread.Sleep(80);
            timer.Postpone();
            Assert.True(SpinWait.SpinUntil(() => calls.Count > 0, 5000));
            Thread.Sleep(400);
            GC.KeepAlive(timer);
            Assert.Single(calls);
            Assert.True(calls[0] >= 550);

            var stopped = 0;
            var cancelled = new PostponableTimer(50, state => stopped++, null);
            cancelled.Stop();
            Thread.Sleep(200);
            Assert.Equal(0, stopped);
            Assert.Throws<ArgumentException>(() => new PostponableTimer(0, state => { }, null));
        }

        [Fact]
        public void StepProgressArgsCarryTheStepAndIncrements()
        {
            var task = new WorkTask(t => true);
            var first = new AsyncTaskStepProgressChangedEventArgs(task, "copy", SyncItemAction.Add, 12.5, "u");
            Assert.Equal(12, first.ProgressPercentage);
            Assert.Equal(12.5, first.HiProgressPercentage);
            Assert.Equal("u", first.UserState);
            Assert.Same(task, first.Task);
            Assert.Equal(SyncItemAction.Add, first.Step);

            var original = new CancelableProgressChangedEventArgs(40.0, "o") { LastProgressPercentage = 25 };
            var wrapped = new AsyncTaskStepProgressChangedEventArgs(task, "zip", SyncItemAction.Change, original);
            Assert.Equal(40, wrapped.ProgressPercentage);
            Assert.Equal(15, wrapped.ProgressIncrement);
            Assert.Same(original, wrapped.OrginalArgs);
            Assert.Equal("zip", wrapped.Name);
        }
    }
}
