namespace Syromex.Library
{
    public class PlainAsyncTask : AsyncTaskBase
    {
        public PlainAsyncTask() { }
    }
}
