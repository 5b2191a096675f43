/*
 * Forwards each of its members to the PJL entry given at construction. Every member is virtual, so
 * subclasses can replace single values while keeping the rest.
 */
using System;
using System.Runtime.InteropServices.ComTypes;

namespace Syromex.Library
{
    public class OMK : MarshalClass, TIL
    {
        /// <summary>
        /// Set once in the constructor and never replaced; a null entry makes every forwarding
        /// getter throw NullReferenceException.
        /// </summary>
        private PJL entry;

        public OMK(PJL entry)
        {
            this.entry = entry;
        }

        public virtual string BE
        {
            get
            {
                return entry.BE;
            }
        }

        public virtual string SG
        {
            get
            {
                return entry.SG;
            }
        }

        public virtual string MB
        {
            get
            {
                return entry.MB;
            }
        }

        public virtual long GAB
        {
            get
            {
                // Only entries that also implement KJL supply a value; for any other entry the
                // getter returns -1, which callers must treat as no value.
                var sizable = (entry as KJL);

                if (sizable != null)
                    return sizable.GAB;

                return -1;
            }
        }

        public virtual bool FJ
        {
            get
            {
                return entry.FJ;
            }
        }

        public virtual DateTime HZ
        {
            get
            {
                return entry.HZ;
            }
        }

        public virtual DateTime IZ
        {
            get
            {
                return entry.IZ;
            }
        }

        public virtual bool LZ
        {
            get
            {
                return entry.LZ;
            }
        }
    }
}
