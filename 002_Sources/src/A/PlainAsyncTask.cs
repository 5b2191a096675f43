namespace A
{
    public class PlainAsyncTask : AsyncTaskBase
    {
        public PlainAsyncTask() { }
    }
}
