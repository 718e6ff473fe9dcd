/*
 * Event data carrying one DataEntity, set at construction and read-only afterwards.
 */
using System;

namespace TalbeNia.Shared
{
    public class DataEntityEventArgs : EventArgs
    {
        public DataEntity DataEntity { get; private set; }

        public DataEntityEventArgs(DataEntity dataEntity)
        {
            DataEntity = dataEntity;
        }
    }
}
