/*
 * Adapts a System.IO.DriveInfo to the FJL members by passing each property straight through to the
 * drive, so every read reflects the drive's current state, and exposes the root directory as an
 * NSK.
 */
using System;

namespace Syromex.Library
{
    public class ANK : MarshalByRefObject, FJL
    {
        protected System.IO.DriveInfo gd;

        /// <summary>
        /// Takes a drive letter or root path and hands it to the DriveInfo overload.
        /// </summary>
        public ANK(string driveName)
            : this(new System.IO.DriveInfo(driveName))
        {
        }

        public ANK(System.IO.DriveInfo drive)
        {
            this.gd = drive;
        }

        #region Members of FJL

        public AJL I
        {
            // A new NSK is built on each read, so callers never share one root object.
            get { return new NSK(this.gd.RootDirectory); }
        }

        /// <summary>
        /// Like the label and format getters, this queries the live drive and can throw when IB
        /// reports it is not ready.
        /// </summary>
        public Int64 AB
        {
            get { return this.gd.TotalSize; }
        }

        public Int64 CB
        {
            get { return this.gd.AvailableFreeSpace; }
        }

        public Int64 BB
        {
            get { return this.gd.TotalFreeSpace; }
        }

        public Boolean IB
        {
            get { return this.gd.IsReady; }
        }

        public String DB
        {
            get { return this.gd.Name; }
        }

        public String EB
        {
            get { return this.gd.VolumeLabel; }
        }

        public String GB
        {
            get { return this.gd.DriveFormat; }
        }

        public System.IO.DriveType FB
        {
            get { return this.gd.DriveType; }
        }

        #endregion
    }
}
