using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Progress event arguments that tie a percentage to a task, a name and a step enum value. The
    /// second constructor wraps existing progress arguments, carrying over their high and last
    /// percentages and keeping the wrapped instance in OrginalArgs.
    /// </summary>
    public class AsyncTaskStepProgressChangedEventArgs : CancelableProgressChangedEventArgs, IAsyncTaskStepProgressChangedEventArgs, IProgressChangedEventArgs
    {
        private IAsyncTask task;

        private string name;

        private System.Enum step;

        private IProgressChangedEventArgs orginalArgs;

        public AsyncTaskStepProgressChangedEventArgs(IAsyncTask task, string name, System.Enum step, double percentage, object userState)
            : base(percentage, userState)
        {
            this.task = task;
            this.name = name;
            this.step = step;
        }

        /// <summary>
        /// The wrapped args' HiProgressPercentage becomes this event's percentage.
        /// LastProgressPercentage is copied after base construction, so both values match the
        /// original.
        /// </summary>
        public AsyncTaskStepProgressChangedEventArgs(IAsyncTask task, string name, System.Enum step, IProgressChangedEventArgs args)
            : base(args.HiProgressPercentage, args.UserState)
        {
            this.orginalArgs = args;
            base.LastProgressPercentage = args.LastProgressPercentage;
            this.task = task;
            this.name = name;
            this.step = step;
        }

        public IAsyncTask Task
        {
            get
            {
                return this.task;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        public System.Enum Step
        {
            get
            {
                return this.step;
            }
        }

        /// <summary>
        /// Null when built with the first constructor.
        /// </summary>
        public IProgressChangedEventArgs OrginalArgs
        {
            get
            {
                return this.orginalArgs;
            }
        }
    }
}
