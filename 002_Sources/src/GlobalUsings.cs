// Obfuscated type names that callers use for readable types (see README.md, "Layout").
global using TNK = A.MarkerAttribute;
global using UPK = ZALRELIN.Common.LogLevel;
global using CpuArchitecture = ZALRELIN.Common.ProcessorArchitecture;
global using ITK = ZALRELIN.Device.AsyncTask;
global using AGK = ZALRELIN.Device.IAsyncTask;
global using GGK = ZALRELIN.Device.ISchedulableAsyncTask;
global using LHK = ZALRELIN.Device.IAsyncTaskCompletedEventArgs;
global using OGK = ZALRELIN.Tasks.Download.IDownloadFileTask;
global using QGK = ZALRELIN.Tasks.Download.DownloadFileExistBehavior;
global using SGK = ZALRELIN.Tasks.Download.DownloadFileTaskEventHandler;
