using System;
using System.Collections.Concurrent;
using System.Xml.Serialization;
/*----------------------------------------------------------------*/
using ZALRELIN.Common;
using DORLAVIO.Ctrls;
/*----------------------------------------------------------------*/
namespace ZALRELIN.Device
{
    public delegate bool AsyncTaskExecutionHandler(IAsyncTaskExecution sender, object userState);
    public enum AsyncTaskState
    {
        None = 0,
        Waiting = 0x0000001,
        Starting = 0x0000002,
        Working = 0x0000003,
        Completed = 0x0000004,
        End = 0x0000005,
    }
    [Serializable]
    public delegate void CancelableProgressChangedEventHandler(object sender, CancelableProgressChangedEventArgs e);
    [Serializable]
    public delegate void IAsyncTaskCompletedEventHandler(object sender, IAsyncTaskCompletedEventArgs e);
    [Serializable]
    public delegate void AsyncTaskReadLineEventHandler(object sender, AsyncTaskReadLineEventArgs e);
}
