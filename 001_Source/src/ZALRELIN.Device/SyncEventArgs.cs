using System;
using Syromex.Library;

namespace ZALRELIN.Device
{
    /// <summary>
    /// 同步状态
    /// </summary>
    public enum SyncState
    {
        /// <summary>
        /// 无
        /// </summary>
        None,
        /// <summary>
        /// 正在载入
        /// </summary>
        Loading,
        /// <summary>
        /// 已完成
        /// </summary>
        Loaded,
        /// <summary>
        /// 正在保存
        /// </summary>
        Saving,
        /// <summary>
        /// 载入过程中遇到错误
        /// </summary>
        Error,
        /// <summary>
        /// 数据已被修改
        /// </summary>
        Dirty
    }

    /// <summary>
    /// 同步结果
    /// </summary>
    public enum SyncResult
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknown,
        /// <summary>
        /// 成功
        /// </summary>
        Success,
        /// <summary>
        /// 失败
        /// </summary>
        Failure,
        /// <summary>
        /// 超时
        /// </summary>
        Timeout,
        /// <summary>
        /// 被取消
        /// </summary>
        Cancelled
    }

    /// <summary>
    /// 读取类别
    /// </summary>
    public enum SyncLoadKind
    {
        /// <summary>
        /// 一般，在其它level之前使用
        /// </summary>
        Load,
        /// <summary>
        /// 刷新
        /// </summary>
        Refresh,
        /// <summary>
        /// 从cache中获取数据
        /// </summary>
        LoadCache
    }

    /// <summary>
    /// 同步项操作
    /// </summary>
    public enum SyncItemAction
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 添加
        /// </summary>
        Add = 1,
        /// <summary>
        /// 删除
        /// </summary>
        Delete = 2,
        /// <summary>
        /// 修改
        /// </summary>
        Change = 3
    }

    /// <summary>
    /// 同步方式
    /// </summary>
    [Flags]
    public enum MobileSyncMethods
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 批量
        /// </summary>
        Batch = 1,
        /// <summary>
        /// 智能
        /// </summary>
        Smart = 2,
        /// <summary>
        /// Batch | Smart
        /// </summary>
        All = 3,
        /// <summary>
        /// 事务
        /// </summary>
        Transaction = 4,
        /// <summary>
        /// 并行读取
        /// </summary>
        ParallelRead = 8,
        /// <summary>
        /// 并行写入
        /// </summary>
        ParallelWrite = 16
    }

    /// <summary>
    /// 支持的同步操作
    /// </summary>
    [Flags]
    public enum MobileSyncSupports
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 读取
        /// </summary>
        Read = 1,
        /// <summary>
        /// 写入
        /// </summary>
        Write = 2,
        /// <summary>
        /// 读取和写入
        /// </summary>
        ReadWrite = 3
    }

    /// <summary>
    /// 同步操作完成时调用的事件Handler
    /// </summary>
    [Serializable]
    public delegate void SyncCompletedHandler(object sender, SyncCompletedEventArgs e);

    /// <summary>
    /// 同步过程中单项完成时调用的事件Handler
    /// </summary>
    [Serializable]
    public delegate void SyncItemCompletedHandler(object sender, SyncItemCompletedEventArgs e);

    /// <summary>
    /// The result of a completed sync task
    /// </summary>
    public class SyncCompletedEventArgs : AsyncTaskCompletedEventArgs
    {
        private object tag;

        public SyncCompletedEventArgs(object task, object userState, object tag, object result,
            AsyncTaskStatus status, int errorCode, string errorText, Exception error)
            : base(task, userState, result, status, errorCode, errorText, error)
        {
            this.tag = tag;
        }

        /// <summary>
        /// The tag of the task
        /// </summary>
        public object Tag
        {
            get { return tag; }
        }

        /// <summary>
        /// Converts a status to the legacy completed status
        /// </summary>
        public static TaskCompletedStatus ToTaskCompletedStatus(AsyncTaskStatus status)
        {
            switch (status)
            {
                case AsyncTaskStatus.Succeeded: return TaskCompletedStatus.Success;
                case AsyncTaskStatus.Failed: return TaskCompletedStatus.Failure;
                case AsyncTaskStatus.Cancelled: return TaskCompletedStatus.Cancelled;
                default: return TaskCompletedStatus.Unknown;
            }
        }

        /// <summary>
        /// Converts a legacy completed status to a status
        /// </summary>
        public static AsyncTaskStatus FromTaskCompletedStatus(TaskCompletedStatus status)
        {
            switch (status)
            {
                case TaskCompletedStatus.Success: return AsyncTaskStatus.Succeeded;
                case TaskCompletedStatus.Failure:
                case TaskCompletedStatus.Timeout: return AsyncTaskStatus.Failed;
                case TaskCompletedStatus.Cancelled: return AsyncTaskStatus.Cancelled;
                default: return AsyncTaskStatus.None;
            }
        }
    }

    /// <summary>
    /// The result of one completed item of a sync task
    /// </summary>
    public class SyncItemCompletedEventArgs : SyncCompletedEventArgs
    {
        private SyncItemAction action;

        public SyncItemCompletedEventArgs(SyncCompletedEventArgs e, SyncItemAction action)
            : base(e.Task, e.UserState, e.Tag, e.Result, e.Status, e.ErrorCode, e.ErrorText, e.Error)
        {
            this.action = action;
        }

        /// <summary>
        /// The action done on the item
        /// </summary>
        public SyncItemAction Action
        {
            get { return action; }
        }
    }
}
