/*
 * Base for gadgets shown as a table whose cells hold GadgetEntity objects. Subclasses build the
 * columns from the display rule and clear the data. AllocateGadgetEntityForFoundDevice puts one
 * entity per found device into a cell and keeps GadgetEntities in step with the table. ColumnInfo
 * holds one column's settings and layout sizes.
 */
using System.Collections.Generic;
using System.Data;

namespace TalbeNia.Shared.Gadget
{
    /// <summary>
    /// A gadget laid out as a table: one ColumnInfo per column, the rows in _dataSourceTable.
    /// </summary>
    public abstract class TableGadgetBase : GadgetBase
    {
        protected DisplayRuleParser _parser;
        protected List<ColumnInfo> _columnInfos = new List<ColumnInfo>();
        protected DataTable _dataSourceTable = new DataTable();
        protected List<int> _validDeviceAddressRange = new List<int>();

        protected TableGadgetBase(DisplayRuleParser parser, Metric thisMetric)
        {
            _parser = parser;
        }

        public DataTable DataSourceTable
        {
            get { return _dataSourceTable; }
        }

        protected abstract void ParseTableStructure();

        public abstract void ResetDataField();

        /// <summary>
        /// Puts a GadgetEntity for the column's ProtocolID and the address into the cell and into
        /// GadgetEntities.
        /// </summary>
        protected void AllocateGadgetEntityForFoundDevice(int address, int row, int column, ColumnInfo ci)
        {
            GadgetEntity entity = new GadgetEntity();
            entity.ProtocolID = ci.ProtocolID;
            entity.Address = address;
            // The command info comes from the display rule parser, looked up by the column's
            // ProtocolID.
            entity.UserCommandInfo = _parser.GetUserCommandInfo(ci.ProtocolID);

            // If the cell's current entity is in GadgetEntities, it is replaced at the same index,
            // so the list keeps one entry per cell. An empty cell, or a value that is not a
            // GadgetEntity, casts to null and normally finds no match, so the new entity is
            // appended.
            int index = GadgetEntities.IndexOf(_dataSourceTable.Rows[row][column] as GadgetEntity);
            if (index >= 0)
                GadgetEntities[index] = entity;
            else
                GadgetEntities.Add(entity);
            // The cell is written only after the list update, so the lookup above still sees the
            // old value. The row and column must already exist in the table.
            _dataSourceTable.Rows[row][column] = entity;
        }
    }

    /// <summary>
    /// Only Name is set by the constructor. The other settings stay at their defaults (null, false
    /// or zero) until they are assigned.
    /// </summary>
    public class ColumnInfo
    {
        public string Name { get; set; }
        public bool IsMetricShowed { get; set; }
        public string ProtocolID { get; set; }
        public int MultiValue { get; set; }
        public string Type { get; set; }
        public int OriginalX { get; set; }
        public int OriginalY { get; set; }
        public int NameWidth { get; set; }
        public int Width { get; set; }

        public ColumnInfo(string name)
        {
            Name = name;
        }
    }
}
