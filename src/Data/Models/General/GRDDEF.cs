/*
 * Row of column settings stored in SQLite and keyed by ID. Every other member is a nullable
 * string, so Width, Visible and the aggregate and search settings all arrive as text.
 */
namespace GalveBex.Data.Models.General
{
    public class GRDDEF
    {


        // To make the ID (primary key)
        [SQLite.PrimaryKey]
        public string ID { get; set; }
        public string? TableName { get; set; }
        public string? ColumnName { get; set; }
        public string? ColumnCaption { get; set; }
        public string? Width { get; set; }
        public string? Alignment { get; set; }
        public string? Format { get; set; }
        public string? ColType { get; set; }
        public string? ColEditType { get; set; }
        public string? Visible { get; set; }
        public string? DropDownKey { get; set; }
        public string? TotalRowAggregate { get; set; }
        public string? GroupTotalAggregate { get; set; }
        public string? QuickSearch { get; set; }
        public string? ShowInFieldChooser { get; set; }
    }
}
